/*
 * A component that holds two Transform references, GMBTransform and GMKTransform; it has no logic.
 */
using UnityEngine;
namespace com.quavalia.fenmero
{
    public class GMSelectFurnitureRecorderScheme : MonoBehaviour//关联家具内容
    {
        public Transform GMBTransform;
        public Transform GMKTransform;
    
    }
}
