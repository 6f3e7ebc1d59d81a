/*
 * Declares an empty MonoBehaviour named ObjectPool with no members.
 */
using UnityEngine;

namespace NORTERIX
{
    public class ObjectPool : MonoBehaviour
    {
    }
}
