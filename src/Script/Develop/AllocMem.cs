using System;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class AllocMem : UnityEngine.MonoBehaviour { }
