/*
 * Holds the package master data as a Unity asset: a version number plus a list of Package records.
 * Each record gives a package's id, names, sort order, sound id, per-difficulty skin id lists,
 * avatar ids, description key, purchase id and url. Records are filled either by Unity
 * serialization of the private fields or through the constructor, and ImportCsv appends them to
 * the list. Every record is read-only from outside, but the list getters hand back the stored List
 * instances themselves, so a caller that edits one changes the master data.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PackageMaster : ScriptableObject
{
    /// <summary>
    /// Serializable so Unity stores the private [SerializeField] fields inside the asset; the
    /// public properties only read them, so after loading a record changes only through the list
    /// references it exposes.
    /// </summary>
    [System.Serializable]
    public class Package
    {
        [SerializeField]
        private int id;

        [SerializeField]
        private int version;

        [SerializeField]
        private string packageName;

        [SerializeField]
        private string displayName;

        [SerializeField]
        private bool builtIn;

        [SerializeField]
        private int order;

        [SerializeField]
        private int soundId;

        [SerializeField]
        private List<int> easySkinIdList;

        [SerializeField]
        private List<int> normalSkinIdList;

        [SerializeField]
        private List<int> hardSkinIdList;

        [SerializeField]
        private List<int> avatarIdList;

        [SerializeField]
        private string descriptionLocalizeId;

        [SerializeField]
        private string purchaseId;

        [SerializeField]
        private string url;

        public int Id
        {
            get { return id; }
        }

        public int Version
        {
            get { return version; }
        }

        public string PackageName
        {
            get { return packageName; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public bool BuiltIn
        {
            get { return builtIn; }
        }

        public int Order
        {
            get { return order; }
        }

        public int SoundId
        {
            get { return soundId; }
        }

        public List<int> EasySkinIdList
        {
            get { return easySkinIdList; }
        }

        public List<int> NormalSkinIdList
        {
            get { return normalSkinIdList; }
        }

        public List<int> HardSkinIdList
        {
            get { return hardSkinIdList; }
        }

        public List<int> AvatarIdList
        {
            get { return avatarIdList; }
        }

        /// <summary>
        /// Resolves the text through LocalizeManager on every read instead of storing it, so the
        /// result follows whatever language LocalizeManager is using at that moment.
        /// </summary>
        public string DescriptionLocalizeText
        {
            get { return LocalizeManager.Text(descriptionLocalizeId); }
        }

        public string PurchaseId
        {
            get { return purchaseId; }
        }

        public string Url
        {
            get { return url; }
        }

        /// <summary>
        /// Argument order differs from field order: the version comes after the display name here.
        /// Lists are stored as given, not copied, so the caller's lists become the record's own.
        /// </summary>
        public Package(int _packageId, string _packageName, string _displayName, int _version, bool _builtIn, int _order, int _soundId, List<int> _easySkinIdList, List<int> _normalSkinIdList, List<int> _hardSkinIdList, List<int> _avatarIdList, string _descriptionLocalizeId, string _purchaseId, string _url)
        {
            this.id = _packageId;
            this.packageName = _packageName;
            this.displayName = _displayName;
            this.version = _version;
            this.builtIn = _builtIn;
            this.order = _order;
            this.soundId = _soundId;
            this.easySkinIdList = _easySkinIdList;
            this.normalSkinIdList = _normalSkinIdList;
            this.hardSkinIdList = _hardSkinIdList;
            this.avatarIdList = _avatarIdList;
            this.descriptionLocalizeId = _descriptionLocalizeId;
            this.purchaseId = _purchaseId;
            this.url = _url;
        }
    }

    [SerializeField]
    private int version;

    /// <summary>
    /// Initialized inline so ImportCsv can append even on a fresh instance.
    /// </summary>
    [SerializeField]
    private List<Package> packageList = new List<Package>();


    public int Version
    {
        get { return this.version; }
    }

    public List<Package> PackageList
    {
        get { return packageList; }
    }

    /// <summary>
    /// Appends without checking for an existing id, so importing the same record twice yields two
    /// entries; the PackageManager lookups return the first match.
    /// </summary>
    public void ImportCsv(Package package)
    {
        packageList.Add(package);
    }
}
