/*
 * Holds per-skin round settings as a ScriptableObject list, appended one row at a time by
 * ImportCsv. Each SkinDetail is read-only after construction and covers a range of rounds with
 * timing, special-block and chain settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 実行時に選ばれるスキン情報
/// </summary>
public class SkinDetailMaster : ScriptableObject
{
    [Serializable]
    public class SkinDetail
    {
        [SerializeField]
        private int skinDetailId;

        [SerializeField]
        private int roundFrom;

        [SerializeField]
        private int roundTo;

        [SerializeField]
        private int nextSkinId;

        [SerializeField]
        private float waitFrame;

        [SerializeField]
        private float fallFrame;

        [SerializeField]
        private int specialTiming;

        [SerializeField]
        private int chainRate;

        [SerializeField]
        private List<int> sequenceClearNumList = new List<int>();

        [SerializeField]
        private int version;

        public SkinDetail(
            int skinDetailId,
            int roundFrom,
            int roundTo,
            int nextSkinId,
            float waitFrame,
            float fallFrame,
            int specialTiming,
            int chainRate,
            List<int> sequenceClearNumList,
            int version)
        {
            this.skinDetailId = skinDetailId;
            this.roundFrom = roundFrom;
            this.roundTo = roundTo;
            this.nextSkinId = nextSkinId;
            this.waitFrame = waitFrame;
            this.fallFrame = fallFrame;
            this.specialTiming = specialTiming;
            this.chainRate = chainRate;
            // The list is stored by reference, not copied, so later changes made by the caller
            // show up here.
            this.sequenceClearNumList = sequenceClearNumList;
            this.version = version;
        }

        public int SkinDetailId { get { return skinDetailId; } }
        public int RoundFrom { get { return roundFrom; } }
        /// <summary>
        /// In GameSkinManager.NextSkin, a value of 99 marks the final detail; otherwise, once
        /// RoundNum reaches this value, play moves on to the next detail in the skin's list.
        /// </summary>
        public int RoundTo { get { return roundTo; } }
        public int NextSkinId { get { return nextSkinId; } }
        public float WaitFrame { get { return waitFrame; } }
        public float FallFrame { get { return fallFrame; } }
        public int SpecialTiming { get { return specialTiming; } }
        public int ChainRate { get { return chainRate; } }
        public List<int> SequenceClearNumList { get { return sequenceClearNumList; } }
        public int Version { get { return version; } }
    }

    [SerializeField]
    private List<SkinDetail> skinDetailList = new List<SkinDetail>();

    public List<SkinDetail> SkinDetailList { get { return skinDetailList; } }

    /// <summary>
    /// No id check is made, so duplicate rows are kept.
    /// </summary>
    public void ImportCsv(SkinDetail skinDetail)
    {
        skinDetailList.Add(skinDetail);
    }
}
