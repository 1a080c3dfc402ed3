/*
 * Holds the how-to-play entries as a ScriptableObject asset. The serialized list of HowToPlay
 * records is read at runtime through HowToPlayList, or one record is looked up by id with
 * GetHowToPlay. Title and description are stored as localization keys and passed through
 * LocalizeManager.Text on every read. Id and image name are returned as stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HowToPlayMaster : ScriptableObject
{
	/// <summary>
	/// Marked Serializable so Unity stores the private SerializeField fields inside the asset's
	/// list.
	/// </summary>
	[Serializable]
	public class HowToPlay {
		/// <summary>
		/// 各機能の定義
		/// </summary>
		[SerializeField]
		private int howToPlayId = 0;
		[SerializeField]
		private string title = "";
		[SerializeField]
		private string howToPlayDescription = "";
		[SerializeField]
		private string imageName = "";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HowToPlay( int howToPlayId, string title, string howToPlayDescription, string imageName) {
			this.howToPlayId = howToPlayId;
			this.title = title;
			this.howToPlayDescription = howToPlayDescription;
			this.imageName = imageName;
		}

		/// <summary>
		/// 遊びかたId
		/// </summary>
		public int HowToPlayId {
			get {
				return howToPlayId;
			}	
		}


		/// <summary>
		/// タイトル
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			// Each read calls LocalizeManager.Text with the stored key, and nothing is cached
			// here.
			get { return LocalizeManager.Text(title); } 
		}

		/// <summary>
		/// 遊びかた内容
		/// </summary>
		public string HowToPlayDescription
		{
			get { return LocalizeManager.Text(howToPlayDescription); } 
		}

		/// <summary>
		/// アイコンイメージ名
		/// </summary>
		/// <value>The image path.</value>
		public string ImageName
		{
			get { return imageName; } 
		}
	}


	[SerializeField]
	private List<HowToPlay> howToPlayList = new List<HowToPlay>();

	/// <summary>
	/// 遊びかたリストの取得
	/// </summary>
	public List<HowToPlay> HowToPlayList {
		get {
			return howToPlayList;
		}
	}

	/// <summary>
	/// 指定された遊びかたリストIDの遊びかた情報を取得(見つからなければnullが帰る)
	/// </summary>
	public HowToPlay GetHowToPlay( int howToPlayListId) {
		// List.Find scans in order and returns the first match, or null when no entry matches. If
		// ids are duplicated, the later entries are never returned.
		return howToPlayList.Find ( (a) => a.HowToPlayId == howToPlayListId );
	}
}
