/*
 * Caches rendered images on disk as JPEG files, each with an optional XML file holding its drawing
 * offset, in a per-user folder under local application data. Files are named by keys from
 * CreateKey. A file is served only while it is younger than the expiration time; a read that finds
 * it older deletes it, and the static cleanup removes anything older than twice that age. Each
 * instance also keeps the last bitmap it loaded in memory. Lookups swallow errors and return null,
 * false or default values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.IO {
	using WelmeTro;

	/// <summary>
	/// Instances hold one decoded bitmap each, while the text-to-GUID table and the disk folder are
	/// static and shared by all instances.
	/// </summary>
	internal class CachedImage {

		// A lookup table of personalized text as specified by the calling plugin. Personalized text is repeatedly
		// referenced through this table to promote more cache hits.
		private static SortedList<string, string> lookupTable = new SortedList<string, string>();
		/// <summary>
		/// This is the last bitmap returned by GetImage, paired with its key. It is disposed when a
		/// different key is loaded, so callers must not keep using an earlier result after that.
		/// </summary>
		private KeyValuePair<string, Image> memoryCache = new KeyValuePair<string,System.Drawing.Image>(String.Empty, null);

		internal CachedImage() {
		}

		/// <summary>
		/// Example: alias "a\b", text "Hi", quality Preview gives "a_b-&lt;guid&gt;-lo"; the same text
		/// maps to the same GUID for the process lifetime.
		/// </summary>
		internal static string CreateKey(string imageSetAlias, string personalizedText, QualityType quality) {
			// Backslashes are replaced because the key becomes part of a file name; left in, they
			// would point into subfolders of the cache directory.
			string key = imageSetAlias.Replace('\\', '_')+"-";
			if (personalizedText != null) {
				string lutKey;
				if (lookupTable.TryGetValue(personalizedText, out lutKey) == false) {
					// Each distinct text gets one GUID, and the table is only ever added to, so it
					// grows with the number of distinct texts seen.
					lutKey = Guid.NewGuid().ToString();
					lookupTable.Add(personalizedText, lutKey);
				}
				key += lutKey+"-";
			}
			// Any quality other than Preview maps to "hi".
			key += quality == QualityType.Preview ? "lo" : "hi";
			return key;
		}

		private static string CreateImageFileName(string key) {
			return GetCacheDirectory().FullName+@"\"+key+".jpg";
		}

		private static string CreateXmlFileName(string key) {
			return GetCacheDirectory().FullName+@"\"+key+".xml";
		}

		internal bool GetImageResolution(string key, out float imageResX, out float imageResY) {
			try {
				// An in-memory hit returns here without the expiry check that GetImageFileName
				// applies.
				if (memoryCache.Key == key) {
					imageResX = memoryCache.Value.HorizontalResolution;
					imageResY = memoryCache.Value.VerticalResolution;
					return true;
				}

				string imageFileName = GetImageFileName(key);
				if (imageFileName != null) {
					// The stream is opened twice because the BinaryReader inside GetJpegResolution
					// disposes the first one. The second open fully decodes the image and only
					// runs when the JFIF header could not be read.
					using (System.IO.FileStream fs = new System.IO.FileStream(imageFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
						if (GetJpegResolution(fs, out imageResX, out imageResY) == true) {
							return true;
						}
					}

					using (System.IO.FileStream fs = new System.IO.FileStream(imageFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
						using (Image image = Image.FromStream(fs)) {
							imageResX = image.HorizontalResolution;
							imageResY = image.VerticalResolution;
						}
					}
					return true;
				}
			} catch (Exception) {
			}

			// This falls back to 72 dpi when the file is missing or expired, or when both ways of
			// reading it fail.
			imageResX = imageResY = 72.0f;
			return false;
		}

		/// <summary>
		/// Only a JFIF APP0 segment placed directly after the SOI marker is recognised. A file that
		/// begins with any other segment, such as EXIF APP1, returns false, and the caller then
		/// decodes the whole image.
		/// </summary>
		private bool GetJpegResolution(System.IO.FileStream fs, out float imageResX, out float imageResY) {
			try {
				using (BinaryReader br = new BinaryReader(fs)) {
					byte[] marker = br.ReadBytes(2);
					if (marker[0] != 0xFF || marker[1] != 0xD8) {
						throw new Exception("Invalid JPEG structure; missing SOI marker");
					}

					marker = br.ReadBytes(2);
					if (marker[0] != 0xFF || marker[1] != 0xE0) {
						throw new Exception("Invalid JPEG structure; missing APP0 marker");
					}

					byte[] segmentLengthBytes = br.ReadBytes(2);
					// The length is big-endian and counts its own two bytes. 14 is the minimum
					// that reaches the density fields: 2 length + 5 identifier + 2 version + 1
					// units + 4 density. For example, 0x00 0x10 gives 16, so 14 more bytes are
					// read.
					ushort app0SegmentLength = (ushort)((segmentLengthBytes[0] << 8) + segmentLengthBytes[1]);
					if (app0SegmentLength < 14) {
						throw new Exception("Invalid JPEG structure; invalid length of APP0 data");
					}

					// If the file ends early, ReadBytes returns a shorter array, the indexing
					// below throws, and the result is the 72 dpi fallback.
					byte[] app0Segment = br.ReadBytes(app0SegmentLength - 2);
					if (marker[1] == 0xE0 && app0SegmentLength >= 14) {
						// 0       5       JFIF\0  zero-terminated string: "JFIF" 
						// 5       1       major   major JFIF version number 
						// 6       1       minor   minor JFIF version number 
						// 7       1       units   units for the X / Y densities 
						// 8       2       Xdens   horizontal pixel density 
						// 10      2       Ydens 	vertical pixel density 
						// 12      1       Xthumb	thumbnail horizontal pixel count 
						// 13      1       Ythumb	thumbnail vertical pixel count 
						if (app0Segment[0] != 0x4A || app0Segment[1] != 0x46 || app0Segment[2] != 0x49 || app0Segment[3] != 0x46) {
							throw new Exception("Invalid JPEG structure; missing JFIF text");
						}
						byte units = app0Segment[7];
						// In JFIF, units 0 gives only an aspect ratio, 1 means dots per inch and 2
						// means dots per centimetre.
						if (units != 1 && units != 2) {
							throw new Exception("Invalid unit");
						}
						imageResX = (app0Segment[8] << 8) + app0Segment[9];
						imageResY = (app0Segment[10] << 8) + app0Segment[11];
						if (units == 2) {
							// Dots per centimetre are converted to dots per inch; for example, 118
							// becomes 299.72.
							imageResX = imageResX * 2.54f;
							imageResY = imageResY * 2.54f;
						}
						return true;
					}
				}
			} catch (Exception) {
			}

			imageResX = imageResY = 72.0f;
			return false;
		}

		internal string GetImageFileName(string key) {
			FileInfo file = null;
			// CAVEAT: Potential issue with file is locked if both hi and lo quality? That should be ruled out at imageset-level.
			if (ImageExists(key, out file) == true) {
				try {
					// An expired file is deleted so that ImageExists reports false afterwards. A
					// failed delete is ignored, and null is still returned.
					if ((DateTime.Now - file.LastWriteTime).TotalMinutes < CONSTANTS.ImageFileCacheExpirationInMins) {
						return file.FullName;
					}
					file.Delete();
					file.Refresh();
				} catch (Exception) {
				}
			}
			return null;
		}

		internal Image GetImage(string key) {
			string filename = GetImageFileName(key);
			if (filename != null) {
				try {
					// This check comes after the file's expiry check, so an expired entry is not
					// served from memory either.
					if (memoryCache.Key == key) {
						return memoryCache.Value;
					}

					Bitmap result;
					// The decoded image is copied into a new Bitmap so the file stream can be
					// closed. An image from Image.FromStream needs its stream open for as long as
					// the image is used.
					using (FileStream fs = new FileStream(filename, FileMode.Open)) {
						using (Image original = Image.FromStream(fs)) {
							result = new Bitmap(original);
						}
					}

					if (memoryCache.Value != null) {
						memoryCache.Value.Dispose();
					}
					memoryCache = new KeyValuePair<string,Image>(key, result);
					return result;
				} catch (Exception) {
				}
			}
			return null;
		}

		internal Point GetOffset(string key) {
			// The offset stays (0, 0) when the XML file is missing or malformed, or when its root
			// element is not ImageCacheEntry.
			Point offset = new Point(0, 0);
			try {
				XmlDocument xml = new XmlDocument();
				// With no resolver set, loading does not fetch any external resources named in the
				// file.
				xml.XmlResolver = null;
				xml.Load(CreateXmlFileName(key));
				XmlElement root = xml.DocumentElement;
				if (root.Name == "ImageCacheEntry") {
					XmlElement offsetElement = root["Offset"];
					offset.X = int.Parse(offsetElement.GetAttribute("X"));
					offset.Y = int.Parse(offsetElement.GetAttribute("Y"));
				}
			} catch (Exception) {
			}
			return offset;
		}

		private static DirectoryInfo GetCacheDirectory() {
			String basepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			// Every path helper calls this, so the folder is created the first time any cache file
			// is named.
			DirectoryInfo dir = new DirectoryInfo(basepath+@"\DirectSmile\ImageCache");
			if (dir.Exists == false) {
				dir.Create();
				dir.Refresh();
			}
			return dir;
		}

		internal static void CleanupCacheDirectory() {
			DirectoryInfo dir = GetCacheDirectory();
			FileInfo[] files = dir.GetFiles();
			try {
				foreach (FileInfo fi in files) {
					TimeSpan fileAge = DateTime.Now - fi.LastWriteTime;
					// Cleanup removes files older than twice the age (120 minutes) at which
					// GetImageFileName stops serving them.
					if (fileAge.TotalMinutes > 2 * CONSTANTS.ImageFileCacheExpirationInMins) {
						try {
							fi.Delete();
							fi.Refresh();
						} catch {
						}
					}
				}
			} catch {
			}
		}

		internal static void CacheImageData(byte[] data, string key) {
			FileStream fs = null;
			try {
				// FileMode.Create overwrites an existing entry with the same key.
				fs = new FileStream(CreateImageFileName(key), FileMode.Create);
				fs.Write(data, 0, data.Length);
				fs.Close();
			} catch (Exception) {
				// A partly written file would later be served as a whole image, so it is removed.
				if (fs != null) {
					fs.Dispose();
					File.Delete(CreateImageFileName(key));
				}
			}
		}

		internal static void RemoveImageData(string key) {
			FileInfo fi = new FileInfo(CreateImageFileName(key));
			if (fi.Exists) {
				fi.Delete();
			}
			fi = new FileInfo(CreateXmlFileName(key));
			if (fi.Exists) {
				fi.Delete();
			}
		}

		/// <summary>
		/// Empty data writes nothing at all, not even the XML. The XML is written first, and a
		/// failure to save it does not stop the image write; GetOffset then returns (0, 0).
		/// </summary>
		internal static void CacheImageData(byte[] data, string key, int offsetX, int offsetY) {
			if (data.Length == 0) {
				return;
			}
			try {
				XmlDocument xml = new XmlDocument();
				xml.AppendChild(xml.CreateXmlDeclaration("1.0", "UTF-8", String.Empty));
				XmlElement root = xml.CreateElement("ImageCacheEntry");
				xml.AppendChild(root);
				XmlElement offset = xml.CreateElement("Offset");
				offset.SetAttribute("X", offsetX.ToString());
				offset.SetAttribute("Y", offsetY.ToString());
				root.AppendChild(offset);
				xml.Save(CreateXmlFileName(key));
			} catch (Exception) {
			}
			CacheImageData(data, key);
		}

		/// <summary>
		/// Unlike GetImageFileName, this ignores the file's age, so it can return true for an entry
		/// that will not be served.
		/// </summary>
		internal bool ImageExists(string key) {
			FileInfo file = null;
			return ImageExists(key, out file);
		}

		private bool ImageExists(string key, out FileInfo file) {
			string fileName = CreateImageFileName(key);
			file = new FileInfo(fileName);
			return file.Exists;
		}
	}
}
