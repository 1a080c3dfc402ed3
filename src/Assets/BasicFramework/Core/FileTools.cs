/*
 * Helpers for downloaded files: read a text file with an empty fallback, unzip, copy a file or a
 * whole directory tree under a target directory, and empty a directory while keeping it. The unzip
 * and copy create their destination first. CopyToUnderDir recurses, and each call places one file
 * or one directory under its toDir.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// ファイル操作の共通処理（ダウンロードしたファイルの読み込み・解凍・配置・削除）
/// </summary>
public static class FileTools
{
	/// <summary>
	/// テキストファイルを読み込む
	/// </summary>
	/// <returns>ファイルの内容（ファイルが無ければ空文字）</returns>
	/// <param name="path">読み込むファイルのパス</param>
	public static string ReadTextFile(string path)
	{
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return string.Empty;
		}

		return File.ReadAllText(path);
	}

	/// <summary>
	/// zipファイルを指定ディレクトリに解凍する（同名のファイルは上書き）
	/// </summary>
	/// <param name="zipPath">zipファイルのパス</param>
	/// <param name="destDir">解凍先ディレクトリ</param>
	public static void UnZip(string zipPath, string destDir)
	{
		if (!Directory.Exists(destDir))
		{
			Directory.CreateDirectory(destDir);
		}

		ZipFile.ExtractToDirectory(zipPath, destDir, true);
	}

	/// <summary>
	/// ファイル（またはディレクトリ）を指定ディレクトリの下にコピーする（同名のファイルは上書き）
	/// </summary>
	/// <param name="from">コピー元のファイルまたはディレクトリ</param>
	/// <param name="toDir">コピー先のディレクトリ</param>
	public static void CopyToUnderDir(string from, string toDir)
	{
		if (!Directory.Exists(toDir))
		{
			Directory.CreateDirectory(toDir);
		}

		// ファイルならそのままディレクトリの下へ
		if (File.Exists(from))
		{
			File.Copy(from, Path.Combine(toDir, Path.GetFileName(from)), true);
			return;
		}

		// ディレクトリなら同名のディレクトリを作って中身をすべてコピー
		if (Directory.Exists(from))
		{
			// The trailing separators are trimmed because Path.GetFileName returns an empty name
			// for a path ending in one: "data/skins/" would give "", while "data/skins" gives
			// "skins".
			var dirName = Path.GetFileName(from.TrimEnd('/', '\\'));
			var dest = Path.Combine(toDir, dirName);

			foreach (var file in Directory.GetFiles(from))
			{
				CopyToUnderDir(file, dest);
			}
			foreach (var dir in Directory.GetDirectories(from))
			{
				CopyToUnderDir(dir, dest);
			}
			// An empty source directory has no entries, so no recursive call creates dest; it is
			// created here so the empty directory is still copied.
			if (!Directory.Exists(dest))
			{
				Directory.CreateDirectory(dest);
			}
			return;
		}

		UnityEngine.Debug.LogWarning("FileTools.CopyToUnderDir: コピー元がありません " + from);
	}

	/// <summary>
	/// ディレクトリの中身（ファイルとサブディレクトリ）をすべて削除する。ディレクトリ自体は残す
	/// </summary>
	/// <param name="dir">空にするディレクトリ</param>
	public static void CleanDirectory(string dir)
	{
		if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
		{
			return;
		}

		foreach (var file in Directory.GetFiles(dir))
		{
			// The attributes are reset first because File.Delete fails on a read-only file.
			File.SetAttributes(file, FileAttributes.Normal);
			File.Delete(file);
		}
		foreach (var sub in Directory.GetDirectories(dir))
		{
			Directory.Delete(sub, true);
		}
	}
}
