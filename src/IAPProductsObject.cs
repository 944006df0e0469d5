/*
 * A ScriptableObject asset that holds in-app purchase product ids, each paired with its Unity
 * Purchasing ProductType. Other code reads the list through Products, whose setter is private.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(fileName = "IAPProducts" , menuName = "ScriptableObjects/IAPProducts" , order = 2)]
public class IAPProductsObject : ScriptableObject
{
    [System.Serializable]
    public class Product
    {
        public string id;
        public ProductType type;
    }  

    [SerializeField]
    private List<Product> products;

    public List<Product> Products {get {return products;} private set {products = value;} }   
}
