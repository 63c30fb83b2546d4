/*
 * GenerateItem rolls 0–99 and, when the roll is below m_iDropRate, drops one random prefab from
 * m_DropItems at this object's position, so 30 means a 30% chance.
 */
using UnityEngine;

public class Item_Drop_Script : MonoBehaviour {
	
	public int m_iDropRate;
	public Transform[] m_DropItems;
	
	void Start () {}
	
	public void GenerateItem()
	{
		int iRand = Random.Range(0, 100);
		if(iRand < m_iDropRate)
		{
			int iIndex = Random.Range(0, m_DropItems.Length);
			Transform item = Instantiate(m_DropItems[iIndex]) as Transform;
			item.position = transform.position;
		}
	}
}
