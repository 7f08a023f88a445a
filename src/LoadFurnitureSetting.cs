/*
 * MonoBehaviour that only holds a string array, LoadFurnitureList, set in the Inspector; it has no
 * logic.
 */
using UnityEngine;

public class LoadFurnitureSetting : MonoBehaviour {

    public string[] LoadFurnitureList;

}
