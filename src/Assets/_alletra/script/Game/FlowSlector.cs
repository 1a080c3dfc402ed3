/*
 * Lays out the listed children as a horizontal carousel and scrolls them by a damped velocity that
 * drags and the Next/Prev buttons set. Each child's z is kept equal to |x|, and Order re-sorts
 * sibling indices by that z so the child nearest x = 0 draws on top. Every frame Update bounces
 * the row back when it overshoots, shows or hides the arrow buttons, decays the velocity and, once
 * it is nearly zero, snaps the nearest child to the center. Update reads the first and last child,
 * so the list must not be empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;


public class FlowSlector : UIBehaviour ,IDragHandler 
{
	[SerializeField]float damp = 0.1f;
	[SerializeField]float Offset;
	[SerializeField] List<GameObject> childGameObjectList;
	[SerializeField] Button leftButton;
	[SerializeField] Button rightButton;


	float velocity;

	protected override void Start()
	{
		base.Start ();

		int i =0;
		foreach(var object_ch in childGameObjectList){
			var position = i*Offset;
			ZMove( position, object_ch.transform);
			i++;
		}
		Order ();

	}

	void Update()
    {
        var rightObject = childGameObjectList[childGameObjectList.Count - 1];

        if (rightObject.transform.localPosition.x < -100)
        {
            velocity = +10;
        }

        rightButton.gameObject.SetActive(rightObject.transform.localPosition.x > 50);

        var leftObject = childGameObjectList[0];

        if (leftObject.transform.localPosition.x > 100)
        {
            velocity = -10;
        }

        leftButton.gameObject.SetActive(leftObject.transform.localPosition.x < -50);

        // Per-frame decay: with damp 0.1 a velocity of 10 becomes 9, then 8.1, until it drops
        // below 0.5.
        velocity -=  velocity * damp ;

		float move = velocity;

		if(Mathf.Abs(velocity)<0.5f){

			// Moves the row by minus the x closest to zero, e.g. children at -30 and 170 shift by
			// +30 so the first lands at 0.
			move= -childGameObjectList.Select( g => g.transform.localPosition.x ).OrderBy( x => x < 0 ? -x : x ).First();
			velocity =0;
		}

		MoveUpdate (move);
    }

	void MoveUpdate(float d){
		foreach(var target in childGameObjectList){
			var x = target.transform.localPosition.x + d;
			ZMove (x,target.transform);
		}
		Order ();

	}

    void Order()
    {
        var zOrder = childGameObjectList.Select(c => c.transform).OrderByDescending(c => c.localPosition.z);


        for (int i = 0; i < zOrder.Count(); i++)
        {
            zOrder.ElementAt(i).SetSiblingIndex(i);
        }
      
    }

	void ZMove(float x, Transform t){
		t.localPosition = new Vector3 (x,0,x<0? -x:x);
	}


	public void OnDrag(PointerEventData e){
		velocity = e.delta.x ;
	}

    public void Next()
    {
        velocity = -13;
    }

    public void Prev()
    {
        velocity = 13;
    }

    void OnGUI()
    {
		GUILayout.Label("v=" + velocity);
	}
}
