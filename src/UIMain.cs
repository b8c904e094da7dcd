/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using ProtoCode;
using ProtoBuf;
using UnityEngine;

public class UIMain : MonoBehaviour
{

}
