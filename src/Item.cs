/*
 * Marks a game object with an ITEMS category that other scripts can read.
 */
using System ;
using UnityEngine ;

public class Item : MonoBehaviour
{
    public ITEMS Type ;
}

public enum ITEMS { NONE, ITEM }
