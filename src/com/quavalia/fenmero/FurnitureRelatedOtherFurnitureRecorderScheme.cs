/*
 * A component that holds three Transform lists for furniture, related furniture and ceiling items.
 * Each list starts empty, not null.
 */
using UnityEngine;
using System.Collections.Generic;
namespace com.quavalia.fenmero
{
    public class FurnitureRelatedOtherFurnitureRecorderScheme : MonoBehaviour //家具关联其他家具的方案，如关联了天花和窗户
    {
        public List<Transform> FurnitureList = new List<Transform>();
        public List<Transform> RelatedFurnitureList = new List<Transform>();//关联家具内容
        public List<Transform> RelatedSkyboxList=new List<Transform>();//关联天花内容
    
    }
}
