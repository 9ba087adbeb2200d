// Stand-in for UnityEngine's Resources, TextAsset, Texture and Texture2D (assets read from the game's Resources/ folder on disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		internal TextAsset(byte[] data)
		{
			this.data = data ?? new byte[0];
		}

		public string text
		{
			get { return ImageHeader.DecodeText(data); }
		}
	}

	public class Texture : Object
	{
		protected Texture()
		{
		}

		public int width { get; set; }

		public int height { get; set; }
	}

	// Holds the size only; pixels are not kept.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public static class Resources
	{
		private static string cachedRoot;

		// The Resources folder read from. Null (the default) finds it: next to the built assemblies
		// first, then in the nearest folder above them that holds a Resources folder.
		public static string Folder { get; set; }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// Null when nothing under the path's name has the asked type.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			string root = Root;
			if (root == null)
			{
				return null;
			}
			string[] parts = SplitPath(path);
			if (parts.Length == 0)
			{
				return null;
			}
			string dir = FindDirectory(root, parts, parts.Length - 1);
			if (dir == null)
			{
				return null;
			}
			string last = parts[parts.Length - 1];
			List<string> files = SortedFiles(dir);
			// A file named exactly as the path's last part (used when the path carries an extension),
			// then any whose name without extension matches.
			foreach (string file in files)
			{
				if (string.Equals(Path.GetFileName(file), last, StringComparison.OrdinalIgnoreCase))
				{
					Object asset = LoadFile(file, systemTypeInstance);
					if (asset != null)
					{
						return asset;
					}
				}
			}
			foreach (string file in files)
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(file), last, StringComparison.OrdinalIgnoreCase))
				{
					Object asset = LoadFile(file, systemTypeInstance);
					if (asset != null)
					{
						return asset;
					}
				}
			}
			return null;
		}

		// Every asset of the type in the folder and its subfolders, sorted by name; if the path names
		// an asset, that asset.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string root = Root;
			if (root == null || path == null)
			{
				return found.ToArray();
			}
			string[] parts = SplitPath(path);
			string dir = FindDirectory(root, parts, parts.Length);
			if (dir != null)
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(CompareByName);
				foreach (string file in files)
				{
					Object asset = LoadFile(file, systemTypeInstance);
					if (asset != null)
					{
						found.Add(asset);
					}
				}
			}
			else
			{
				Object single = Load(path, systemTypeInstance);
				if (single != null)
				{
					found.Add(single);
				}
			}
			return found.ToArray();
		}

		private static string Root
		{
			get
			{
				if (Folder != null)
				{
					return Directory.Exists(Folder) ? Folder : null;
				}
				if (cachedRoot == null)
				{
					cachedRoot = FindRoot();
				}
				return cachedRoot;
			}
		}

		private static string FindRoot()
		{
			string baseDir = AppContext.BaseDirectory;
			string beside = Path.Combine(baseDir, "Resources");
			if (Directory.Exists(beside))
			{
				return beside;
			}
			DirectoryInfo current = new DirectoryInfo(baseDir).Parent;
			while (current != null)
			{
				string candidate = Path.Combine(current.FullName, "Resources");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
				current = current.Parent;
			}
			return null;
		}

		private static string[] SplitPath(string path)
		{
			return path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		// Walks the first count parts as folders, ignoring case as the engine's asset paths do.
		private static string FindDirectory(string root, string[] parts, int count)
		{
			string current = root;
			for (int i = 0; i < count; i++)
			{
				string exact = Path.Combine(current, parts[i]);
				if (Directory.Exists(exact))
				{
					current = exact;
					continue;
				}
				string match = null;
				foreach (string sub in Directory.GetDirectories(current))
				{
					if (string.Equals(Path.GetFileName(sub), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						match = sub;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
				current = match;
			}
			return current;
		}

		private static List<string> SortedFiles(string dir)
		{
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(CompareByName);
			return files;
		}

		private static int CompareByName(string a, string b)
		{
			int byName = string.CompareOrdinal(Path.GetFileName(a), Path.GetFileName(b));
			return byName != 0 ? byName : string.CompareOrdinal(a, b);
		}

		// The asset a file makes, or null if it makes none of the asked type.
		private static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object asset;
			switch (ext)
			{
			case ".txt":
			case ".json":
			case ".bytes":
			case ".xml":
			case ".csv":
			case ".html":
			case ".htm":
			case ".yaml":
				if (!IsWanted(typeof(TextAsset), type))
				{
					return null;
				}
				asset = new TextAsset(File.ReadAllBytes(file));
				break;
			case ".png":
			case ".jpg":
			case ".jpeg":
				if (!IsWanted(typeof(Texture2D), type))
				{
					return null;
				}
				asset = ImageHeader.MakeTexture(File.ReadAllBytes(file));
				break;
			default:
				return null;
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		private static bool IsWanted(Type assetType, Type asked)
		{
			return asked == null || asked.IsAssignableFrom(assetType);
		}
	}

	// Reads an image's size from its PNG or JPEG header, and decodes text as the engine does.
	internal static class ImageHeader
	{
		// Bytes that are no PNG or JPEG give the engine's 8x8 placeholder.
		internal static Texture2D MakeTexture(byte[] data)
		{
			int w;
			int h;
			if (!TryReadSize(data, out w, out h))
			{
				w = 8;
				h = 8;
			}
			return new Texture2D(w, h);
		}

		internal static bool TryReadSize(byte[] d, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (d == null)
			{
				return false;
			}
			// PNG: 8-byte signature, then the IHDR chunk with big-endian width and height.
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			// JPEG: walk the segments to a start-of-frame marker.
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF)
					{
						i++;
						continue;
					}
					byte marker = d[i + 1];
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
					{
						i += 2;
						continue;
					}
					int length = (d[i + 2] << 8) | d[i + 3];
					bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if (startOfFrame)
					{
						height = (d[i + 5] << 8) | d[i + 6];
						width = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					if (marker == 0xD9 || marker == 0xDA)
					{
						return false;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		// UTF-8 with any byte-order mark dropped.
		internal static string DecodeText(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, start, data.Length - start);
		}
	}
}
