using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DataSetTests
{
	static string Repo()
	{
		var d = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(d.FullName, "stubs", "patch-server", "DATA"))) d = d.Parent;
		return d.FullName;
	}

	[Fact]
	public void EveryTextIdAndSkinSoundTheCodeAndTheMastersNameIsInTheDataSet()
	{
		Player.Start();
		var data = Path.Combine(Repo(), "stubs", "patch-server", "DATA", "1", "a");
		var bundle = AssetBundle.LoadFromFile(Path.Combine(data, "master.lab"));
		var packages = bundle.LoadAsset<PackageMaster>("PackageMaster").PackageList;
		var skins = bundle.LoadAsset<SkinMaster>("SkinMaster").SkinList;
		var details = bundle.LoadAsset<SkinDetailMaster>("SkinDetailMaster").SkinDetailList;
		var sounds = bundle.LoadAsset<SoundMaster>("SoundMaster").SoundList;
		var avatars = bundle.LoadAsset<AvatarMaster>("AvatarMaster").AvatarList;
		var achievements = bundle.LoadAsset<AchievementMaster>("AchievementMaster").GetConditionList();
		var skills = ((SkillMaster)Resources.Load(Global.resoucesSkillMasterPath)).SkillList;
		var howToPlay = Resources.Load<HowToPlayMaster>(Global.resoucesHowToPlayMasterPath).HowToPlayList;
		var codeIds = Directory.GetFiles(Path.Combine(Repo(), "src"), "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "LocalizeManager\\.(?:Text|ReplaceIdText)\\s*\\(\\s*\"([^\"]+)\"").Select(m => m.Groups[1].Value))
			.Distinct().ToList();
		Assert.Contains("ERROR_DOWNLOAD_DESC_03", codeIds);

		foreach (var lang in new[] { SystemLanguage.English, SystemLanguage.Japanese })
		{
			// as the start does: the dictionary of Resources, then the words of the master bundle
			Assert.True(LocalizeManager.LoadDictionary(lang));
			LocalizeManager.LoadAdditionalLangDictionary(bundle.LoadAsset<LangDictionary>(lang.ToString()));
			var texts = codeIds.Select(LocalizeManager.Text)
				.Concat(packages.Select(p => p.DescriptionLocalizeText))
				.Concat(avatars.SelectMany(a => new[] { a.AvatarDescription, a.AvatarDescriptionCondition }))
				.Concat(achievements.SelectMany(a => new[] { a.Title, a.Description }))
				.Concat(skills.Select(s => s.SkillDescription))
				.Concat(howToPlay.SelectMany(h => new[] { h.Title, h.HowToPlayDescription }));
			Assert.Equal(new string[0], texts.Where(t => t.StartsWith("ID doesn't exist")).ToArray());
		}
		bundle.Unload(false);

		CriAtomExAcb Sheet(int soundId, SoundMaster.eType type)
		{
			var sound = sounds.Single(s => s.Id == soundId);
			Assert.Equal(type, sound.Type);
			return Acb(sound.Name);
		}
		CriAtomExAcb Acb(string name)
		{
			var sheet = CriAtom.AddCueSheet("DataSetTests/" + name, Path.Combine(data, name + ".acb"), string.Empty);
			Assert.NotNull(sheet);
			return sheet.acb;
		}
		Assert.True(uint.Parse(Acb("BgmOutGame").GetCueInfoList()[0].userData) > 0);
		Assert.Equal(Enum.GetValues(typeof(SeType.eOutGameId)).Length, Acb("SeOutGame").GetCueInfoList().Length);
		foreach (var skin in skins)
		{
			var bgm = Sheet(skin.BgmId, SoundMaster.eType.Bgm).GetCueInfoList()[0];
			Assert.True(uint.Parse(bgm.userData) > 0);
			// a skin is cleared when its BGM reaches the last block of the sequence list (ClearCondition)
			foreach (var id in new[] { skin.SkinDetailEasy, skin.SkinDetailNormal, skin.SkinDetailHard, skin.SkinDetailExpert }.Concat(skin.SingleSkinDetailList))
				Assert.Equal(bgm.numBlocks, details.Single(d => d.SkinDetailId == id).SequenceClearNumList.Count);
			Assert.Equal(Enum.GetValues(typeof(SeType.eInGameId)).Length, Sheet(skin.SeId, SoundMaster.eType.Se).GetCueInfoList().Length);
		}
		foreach (var package in packages)
			Assert.True(Sheet(package.SoundId, SoundMaster.eType.Intro).GetCueInfoList().Length >= package.HardSkinIdList.Count);
	}
}
