/*
 * An empty MonoBehaviour component marked ExecuteInEditMode, with no fields or callbacks.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class AllocMem : UnityEngine.MonoBehaviour { }
