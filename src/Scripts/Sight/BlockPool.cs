/*
 * Keeps a static first-in, first-out pool of block GameObjects: released blocks are appended, and
 * GetBlockObject hands back the oldest one, or null when the pool is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockPool{
	//ブロック）実体
	static List<GameObject> blockList = new List<GameObject>();

	public static void SetBlockPool(GameObject block){
		blockList.Add(block);
	}

	public static GameObject GetBlockObject(){
		if(blockList.Count <= 0){
			return null;
		}
		var block = blockList[0];
		blockList.RemoveAt(0);
		return block;
	}

	public static void ResetBlockPool(){
		blockList.Clear();
	}
}
