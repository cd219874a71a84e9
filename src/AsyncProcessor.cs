/*
 * An empty component that adds nothing to a plain MonoBehaviour.
 */
using UnityEngine;

namespace SolraVio
{
    public class AsyncProcessor : MonoBehaviour
    {
    }
}
