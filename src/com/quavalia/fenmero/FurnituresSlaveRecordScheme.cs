/*
 * A component that tags a repeated furniture piece with a code, area type, direction and material
 * type. Its Activation property wraps mActivation, which starts as true.
 */
using UnityEngine;
namespace com.quavalia.fenmero
{
	/// <summary>
	/// Furniture and brothers  Record scheme.
	/// 该方案用来方便添加一些同类家具多个出现的情况，如吊柜
	/// </summary>
    public class FurnituresSlaveRecordScheme : MonoBehaviour
    {
        public string code;
        public PavingAreaType furnituresType;
        public DirectionType directionType;
        public FurnitureMaterialType furnitureMaterialType;

        private bool mActivation = true;

        // Use this for initialization
        void Start()
        {

        }


	
        public bool Activation
        {
            get
            {
                return mActivation;
            }
            set
            {
                mActivation = value;
            }
        }
    }
}
