/*
 * A breakable object: when a trigger tagged Arrow enters it, it spawns a drop through any attached
 * Item_Drop_Script and then destroys itself.
 */
using UnityEngine;

public class AttackedBroken : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    
	}
	
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Arrow")
        {
            Item_Drop_Script itemDrop = GetComponent<Item_Drop_Script>();
            if (itemDrop)
            {
                itemDrop.GenerateItem();
            }
			Destroy(gameObject);
        }
    }
}
