/*
 * Highlights one indicator image for the ScrollSnap's current index. Update compares the index
 * with the last one seen and, only when it changes, resets every image to offColor and colours the
 * matching one; an index outside the list, such as -1, leaves all of them off.
 */
using UnityEngine;
using System.Collections.Generic;
using Mobcast.Coffee.UI;
using UnityEngine.UI;

public class ScrollGuide : MonoBehaviour
{
	[SerializeField]private Mobcast.Coffee.UI.ScrollSnap snap;
	[SerializeField]private List<Image> imageList;
	[SerializeField]private Color onColor;
	[SerializeField]private Color offColor;
	private int prevIndex = -1;

	void Start()
	{
		this.AllOff();
	}

	void Update()
	{
		if(prevIndex == snap.snapIndex)return;
		prevIndex = snap.snapIndex;
		this.AllOff();
		this.IdxOn(prevIndex);
	}

	//インジケータを全て消灯する
	private void AllOff()
	{
		foreach(var image in imageList)
		{
			image.color = offColor;
		}
	}

	//indexに対応するインジケータの色を変える
	private void IdxOn(int idx)
	{
		if(idx >= imageList.Count || idx < 0)return;
		imageList[idx].color = onColor;
	}

	public void AddImage(Image image)
	{
		// An added image is not recoloured here; it takes a colour on the next index change.
		imageList.Add(image);
	}

}
