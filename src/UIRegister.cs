/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using ProtoCode;
using ProtoBuf;

public class UIRegister : MonoBehaviour
{
 

 

}
