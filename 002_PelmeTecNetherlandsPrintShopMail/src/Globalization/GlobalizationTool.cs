/*
 * Looks up a named UI string in resources embedded in the executing assembly. It tries the set for
 * the current language code first, then the set for the default language. When neither set exists,
 * or the key has no value, it returns the requested name itself.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Globalization {
	internal static class GlobalizationTool {
		internal static string GetLocalizedString(string name) {
			Assembly assembly = Assembly.GetExecutingAssembly();
			string result = null;
			string baseName = CONSTANTS.Properties.LanguageNamespace+"."+GLOBALS.LanguageCode;
			ResourceManager resources = null;
			List<string> resourceNames = new List<string>(assembly.GetManifestResourceNames());
			if (resourceNames.Contains(baseName+".resources") == true) {
				resources = new ResourceManager(baseName, assembly);
			} else {
				resources = new ResourceManager(baseName, assembly);
				baseName = CONSTANTS.Properties.LanguageNamespace+"."+CONSTANTS.Properties.DefaultLanguage;
				if (resourceNames.Contains(baseName+".resources") == true) {
					resources = new ResourceManager(baseName, assembly);
				} else {
					resources = new ResourceManager(baseName, assembly);
					return name;
				}
			}
			// Any failure from here on, including a key that resolves to null, falls back to
			// returning the name unchanged, so the caller still gets displayable text.
			try {
				if (resources == null) {
					throw new Exception("Undefined resource");
				}
				result = resources.GetString(name);
				if (result == null) {
					throw new Exception("Undefined resource value");
				}
				return result;
			} catch {
				return name;
			}
		}
	}
}
