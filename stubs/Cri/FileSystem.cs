// Stand-in for CRI ADX2 (CriWare) File System: a .cpk here is a zip archive. Install copies a cpk from
// a URL (engine stand-in's WWW) or a path to the target path; BindCpk binds an installed cpk to a
// binder; LoadFile gives the bytes of a file inside the cpks bound to the binder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;

public static class CriWare
{
	/// <summary>Folder that installed files go to.</summary>
	public static string installTargetPath => Application.persistentDataPath;
}

public class CriFsBinder : IDisposable
{
	static readonly Dictionary<uint, (CriFsBinder binder, string path)> binds = new Dictionary<uint, (CriFsBinder, string)>();
	static uint lastId;

	internal uint Bind(string path) { binds[++lastId] = (this, path); return lastId; }
	internal IEnumerable<string> Cpks => binds.OrderBy(b => b.Key).Where(b => b.Value.binder == this).Select(b => b.Value.path).ToList();

	public static void Unbind(uint bindId) { binds.Remove(bindId); }

	public void Dispose() { foreach (var id in binds.Where(b => b.Value.binder == this).Select(b => b.Key).ToList()) binds.Remove(id); }
}

/// <summary>A request that a coroutine waits on with WaitForDone; error is null when it succeeded.</summary>
public class CriFsRequest
{
	public string error { get; protected set; }
	public virtual bool isDone => true;

	public Coroutine WaitForDone(MonoBehaviour mb) => mb.StartCoroutine(Wait());
	IEnumerator Wait() { while (!isDone) yield return null; }

	public virtual void Stop() { }
}

public class CriFsInstallRequest : CriFsRequest
{
	readonly string dst;
	WWW www;

	internal CriFsInstallRequest(string src, string dst)
	{
		this.dst = dst;
		if (src.StartsWith("http://") || src.StartsWith("https://")) { www = new WWW(src); return; }
		try { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dst))); File.Copy(src, dst, true); }
		catch (Exception e) { error = e.Message; }
	}

	public override bool isDone
	{
		get
		{
			if (www == null) return true;
			if (!www.isDone) return false;
			if (www.error != null) error = www.error;
			else
			{
				try { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dst))); File.WriteAllBytes(dst, www.bytes); }
				catch (Exception e) { error = e.Message; }
			}
			www = null;
			return true;
		}
	}

	/// <summary>Gives up a download still under way (its answer is not written).</summary>
	public override void Stop() { if (www != null && !www.isDone) { www = null; error = "stopped"; } }
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; }
	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		try { using (ZipFile.OpenRead(path)) { } bindId = binder.Bind(path); }
		catch (Exception e) { error = e.Message; }
	}
}

public class CriFsLoadFileRequest : CriFsRequest
{
	public byte[] bytes { get; }
	internal CriFsLoadFileRequest(CriFsBinder binder, string path)
	{
		var name = path.TrimStart('/');
		try
		{
			foreach (var cpk in binder.Cpks)
				using (var zip = ZipFile.OpenRead(cpk))
				{
					var entry = zip.GetEntry(name);
					if (entry == null) continue;
					using (var s = entry.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); bytes = m.ToArray(); }
					return;
				}
			error = "not found in the bound cpk files: " + path;
		}
		catch (Exception e) { error = e.Message; }
	}
}

public static class CriFsUtility
{
	public static CriFsInstallRequest Install(CriFsBinder binder, string srcPath, string dstPath) => new CriFsInstallRequest(srcPath, dstPath);
	public static CriFsBindRequest BindCpk(CriFsBinder binder, string path) => new CriFsBindRequest(binder, path);
	/// <summary>
	/// readUnitSize is ignored here and the entry is read whole; the plug-in reads in units of that
	/// size.
	/// </summary>
	public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path, int readUnitSize) => new CriFsLoadFileRequest(binder, path);
}
