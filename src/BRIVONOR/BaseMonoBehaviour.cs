/*
 * t_transform reads transform the first time it is asked for and returns that cached reference
 * afterwards.
 */
using UnityEngine;

namespace BRIVONOR
{
    public class BaseMonoBehaviour : MonoBehaviour
    {
        private Transform cachedTransform;

        public Transform t_transform
        {
            get
            {
                if (cachedTransform == null)
                {
                    cachedTransform = transform;
                }
                return cachedTransform;
            }
        }
    }
}
