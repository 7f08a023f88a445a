/*
 * A component that holds the record data for one furniture object: its types, code, group members,
 * model, unit number and flags for activation, visibility and movement.
 * GetFurnitureFromRecordScheme looks up a furniture model by a code string and hands it to a
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace com.quavalia.fenmero
{
    public class FurnitureRecordScheme : MonoBehaviour
    {
      [SerializeField]
      public FurnitureComposeType FurnitureComposeType;

        [SerializeField]
        public FurnitureType FurnitureType;
        [SerializeField]
        public string code;
        [SerializeField]
        public bool IsGroup = false;
        /// <summary>
        /// Member records, used together with IsGroup.
        /// </summary>
        public List<FurnitureRecordScheme> FurnitureGroupList;

        public FurnitureItemModel furniture;
        private bool mActivation = true;

        [SerializeField]
        public bool IsAllowVisiable = true;
        [SerializeField]
        public bool IsAllowMove = true;
        /// <summary>
        /// 获取记录表修改单元隔板数
        /// </summary>
        /// <returns>The unit number.</returns>
        public int UnitNumber { get; set; }

       /// <summary>
       /// Activation wraps mActivation, which starts as true.
       /// </summary>
       public bool Activation{
            get{ 
                return mActivation;
            }
            set{
                mActivation = value;
            }
        }
	// Use this for initialization
	void Start ()
	{
	}
        /// <summary>
        /// 从记录表中取出家具
        /// </summary>
        /// <param name="tranformName">Transform name.</param>
        /// <param name="callback">Callback.</param>
        public void GetFurnitureFromRecordScheme(string tranformName, Action<FurnitureItemModel> callback)
        {
            // The name is passed as the code. The lambda parameter hides the furniture field, so
            // the result goes only to the callback and is not stored on this component.
            ModelManager.GetFurnitureByCode(tranformName, (FurnitureItemModel furniture) =>
            {
                callback(furniture);

            });
        }



    }
}
