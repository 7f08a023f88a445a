/*
 * A component that pairs a paving area type with a furniture code, plus a global visibility flag
 * that starts as true; it has no behaviour.
 */
using UnityEngine;
namespace com.quavalia.fenmero
{
    public class FurnitureRecordTypeScheme : MonoBehaviour
    {
        public PavingAreaType PavingAreaType;
        public string FurnitureCode;
        public bool IsAllowGlobalVisiable = true;

        // Use this for initialization
        void Start()
        {
        }

    }
}
