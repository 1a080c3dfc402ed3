/*
 * Builds the skin rows of a package. Each AddContents call increments listNum first, so rows are
 * numbered 1, 2, 3 in call order. It then creates the row prefab as a child of this object, fills
 * it, and keeps it in skinList.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackageSkinList : MonoBehaviour
{
	[SerializeField]
	private GameObject skinContentObj = null;

	private List<GameObject> skinList = new List<GameObject>();
    
	private int listNum;

	public void AddContents(int skinId)
	{
		listNum++;
		GameObject go = Instantiate(skinContentObj) as GameObject;
		go.transform.SetParent(transform);
		go.transform.localScale = new Vector3(1, 1, 1);

		go.GetComponent<PackageSkinDescription>().SetSkin(listNum, skinId);

		skinList.Add(go);
	}
}
