/*
 * Extends Hashtable with a public ArrayList field that every new instance starts as an empty list.
 */
using UnityEngine;
using System.Collections;
namespace EvroLio.Utils
{
    public class JsonHashtable : Hashtable
    {
        public ArrayList ValueList = new ArrayList();
    }
}
