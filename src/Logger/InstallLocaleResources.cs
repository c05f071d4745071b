using Nop.Core;
using Nop.Core.Domain.Localization;
using Nop.Core.Infrastructure;
using Nop.Services.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Logger {
	/// <summary>
	/// Global Locale Resources Installer
	/// </summary>
	public class InstallLocaleResources {
		/// <summary>
		/// Initializes a new instance of the <see cref="InstallLocaleResources" /> class.
		/// </summary>
		/// <param name="filepath">The filepath.</param>
		/// <param name="showDebugInfo">if set to <c>true</c> [show debug information].</param>
		public InstallLocaleResources(string filepath, bool showDebugInfo = false) {
			_FilePath = filepath;
			_ShowDebugInformation = showDebugInfo;
			_logger = new ZENDATRALogger(showDebugInfo);
		}
        /// <summary>
        /// Logs the message when debug information is enabled.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogMessage(string message) {
            if (_ShowDebugInformation) {
                _logger.LogMessage(message);
            }
        }
        #region Install
        /// <summary>
        /// Sets the localization string for every language.
        /// </summary>
        /// <param name="localizationService">The localization service.</param>
        /// <param name="languageService">The language service.</param>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="resourceValue">The resource value.</param>
        /// <param name="overwriteExisting">if set to <c>true</c> existing resources are overwritten.</param>
        /// <exception cref="System.ArgumentNullException">
        /// LocalizationService
        /// or
        /// LanguageService
        /// </exception>
        private void SetLocalizationStringsResolved(ILocalizationService localizationService, ILanguageService languageService, string resourceName, string resourceValue, bool overwriteExisting = true) {
			if (localizationService == null) { throw new ArgumentNullException("LocalizationService"); }
			if (languageService == null) { throw new ArgumentNullException("LanguageService"); }
			// Blank names or values are skipped silently rather than raising, so incomplete
			// entries in a file are simply ignored.
			if(string.IsNullOrWhiteSpace(resourceName)) {
				return;
			}
			if(string.IsNullOrWhiteSpace(resourceValue)) {
				return;
			}
			//locale resource
			foreach (var currentLanguage in languageService.GetAllLanguages(true, 0, true)) {
				// Looked up per language; a missing row is inserted regardless of
				// overwriteExisting, so Update still fills gaps.
				var localeStringResource = localizationService.GetLocaleStringResourceByName(resourceName, currentLanguage.Id, false);
                if(localeStringResource == null) {
					localizationService.InsertLocaleStringResource(new LocaleStringResource() {
						LanguageId = currentLanguage.Id, ResourceName = resourceName, ResourceValue = resourceValue,
					});
					continue;
                }
                // With overwriteExisting false an existing translation is left untouched, which
                // keeps edits made by shop owners across updates.
                if (!overwriteExisting) {
                    continue;
                }
				localeStringResource.ResourceValue = resourceValue;
				localizationService.UpdateLocaleStringResource(localeStringResource);
			}
		}
		/// <summary>
		/// Load the Language files.
		/// </summary>
		/// <param name="overwriteExisting">if set to <c>true</c> existing resources are overwritten.</param>
		/// <exception cref="ArgumentNullException">LocalizationService
		/// or
		/// LanguageService</exception>
		private void ImportLanguageFile(bool overwriteExisting = true) {
			ILanguageService languageService = EngineContext.Current.Resolve<ILanguageService>();
			var localizationService = EngineContext.Current.Resolve<ILocalizationService>();
			if(localizationService == null) {
				throw new ArgumentNullException("localizationService");
			}
			if(languageService == null) {
				throw new ArgumentNullException("languageService");
			}
			// Only .xml files directly in the mapped folder are read; subfolders are not searched,
			// and the order of files is whatever the file system returns.
			foreach (string filename in Directory.EnumerateFiles(CommonHelper.MapPath(_FilePath), "*.xml", SearchOption.TopDirectoryOnly)) {
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("Importing File " + filename);
				string resourceName = "";
				string resourceValue = "";
				using (XmlTextReader reader = new XmlTextReader(filename)) {
					// Ignoring the DTD and clearing the resolver keeps the reader from fetching
					// external entities or definitions named in the file.
					reader.DtdProcessing = DtdProcessing.Ignore;
					reader.XmlResolver = null;
					// The reader pairs a Name attribute with the next non-blank text node, so a
					// value element nested directly inside LocaleResource is picked up; any end
					// tag clears the pair so stray text is not written under a stale name.
					while (reader.Read()) {
						XmlNodeType nodeType = reader.NodeType;
						if (nodeType == XmlNodeType.Element) {
							if (reader.Name == "LocaleResource") {
								string name = reader.GetAttribute("Name");
								if (!string.IsNullOrWhiteSpace(name)) {
									resourceName = name.Trim();
								}
							}
						}
						else if (nodeType == XmlNodeType.Text) {
							// Whitespace between elements arrives as text nodes; these reset the
							// pending name and value instead of writing an empty resource.
							if (string.IsNullOrWhiteSpace(reader.Value)) {
								resourceName = "";
								resourceValue = "";
								continue;
							}
							resourceValue = reader.Value.Trim();
							// When no LocaleResource name precedes this text, resourceName is
							// empty and the call returns without writing anything.
							this.SetLocalizationStringsResolved(localizationService, languageService, resourceName, resourceValue, overwriteExisting);
							// Only the name is placed in the message; the value is passed as an
							// extra argument that the format string never uses.
							sb.AppendLine(String.Format("Added Language String Resource <{0}> To Database", resourceName, resourceValue));
							resourceName = "";
							resourceValue = "";
						}
						else if (nodeType == XmlNodeType.EndElement) {
							resourceName = "";
							resourceValue = "";
						}
					}
				}
				// One log entry per file, written only when debug output is on.
				LogMessage(sb.ToString());
			}
		}
		/// <summary>
		/// Install the language resources.
		/// </summary>
		public void Install() {
			// Install overwrites existing values so a fresh install always reflects the files.
			ImportLanguageFile(true);
		}
		#endregion
		#region Update
		/// <summary>
		/// Update the language resources, adding only missing ones.
		/// </summary>
		public void Update() {
			// Update passes false so only keys missing for a language are added.
			ImportLanguageFile(false);
		}
		#endregion
		#region UnInstall
		/// <summary>
		/// Uninstall the language resources.
		/// </summary>
		public void UnInstall(string languageResourceMask) {
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Deleting Resources matching " + languageResourceMask);
			// A blank mask returns before the lookup, because Contains with an empty string would
			// match and delete every resource.
			if (String.IsNullOrWhiteSpace(languageResourceMask)) {
				return;
			}
			var localeStringResourceRepository = EngineContext.Current.Resolve<Nop.Core.Data.IRepository<LocaleStringResource>>();

			// The matches are materialised first so deleting rows does not change the query while
			// it is being enumerated.
			var removeResourceKeys = localeStringResourceRepository.Table.Where(lsr => lsr.ResourceName.Contains(languageResourceMask)).ToList();
			foreach (var localeStringResource in removeResourceKeys) {
				sb.AppendLine("Deleted " + localeStringResource.ResourceName + ":" + localeStringResource.ResourceValue);
				localeStringResourceRepository.Delete(localeStringResource);
			}
			sb.AppendLine("Resources deleted");
			LogMessage(sb.ToString());
		}
		#endregion
		/// <summary>
		/// The logger.
		/// </summary>
		private readonly ZENDATRALogger _logger;
		/// <summary>
		/// Language Filepath.
		/// </summary>
		private readonly string _FilePath;
		/// <summary>
		/// Whether debug information is shown.
		/// </summary>
		private readonly bool _ShowDebugInformation;
		#region Nested type: XmlLocaleResource
		/// <summary>
		/// XMl Object to interpret the Language data.
		/// </summary>
		private class XmlLocaleResource : LocaleStringResource {
			/// <summary>
			/// Initializes a new instance of the <see cref="XmlLocaleResource" /> class.
			/// </summary>
			/// <param name="node">The node.</param>
			/// <param name="parentPrefix">The parent prefix.</param>
			/// <exception cref="Nop.Core.NopException">Cannot load language resource name</exception>
			public XmlLocaleResource(XmlNode node, string parentPrefix = "") {
				Children = new List<XmlLocaleResource>();
				SetParentPrefix(parentPrefix);
				// The name attribute is required; a missing or blank one throws instead of
				// producing a nameless resource.
				var xmlAttribute = node.Attributes["Name"];
				var localeResource = node.SelectSingleNode("Value");
				if (xmlAttribute == null) {
					throw new NopException("Cannot load language resource name");
				}
				var value = xmlAttribute.Value.Trim();
				if (string.IsNullOrEmpty(value)) {
					throw new NopException("Cannot load language resource name");
				}
				ResourceName = value;
				// Only a non-blank Value child counts as carrying a value; otherwise the node only
				// groups children.
				if (localeResource != null && !string.IsNullOrEmpty(localeResource.InnerText.Trim())) {
					SetIsParentNode(true);
					ResourceValue = localeResource.InnerText.Trim();
				}
				else {
					SetIsParentNode(false);
				}
				foreach (var obj in node.SelectNodes("LocaleResource")) {
					var childNode = (XmlNode) obj;
					// Each child receives this node's full name as its prefix, so names join with
					// dots down the tree.
					Children.Add(new XmlLocaleResource(childNode, BuildFullResourceName()));
				}
			}
			/// <summary>
			/// The node children.
			/// </summary>
			public IList<XmlLocaleResource> Children;
			/// <summary>
			/// The prefix of the parent resources.
			/// </summary>
			private string _parentPrefix;
			/// <summary>
			/// Whether the node carries a value.
			/// </summary>
            private bool _isParentNode;
			/// <summary>
			/// Gets the parent prefix.
			/// </summary>
			public string GetParentPrefix() {
				return _parentPrefix;
			}
			/// <summary>
			/// Sets the parent prefix.
			/// </summary>
			public void SetParentPrefix(string value) {
				_parentPrefix = value;
			}
			/// <summary>
			/// Gets whether the node carries a value.
			/// </summary>
			public bool GetIsParentNode() {
				return _isParentNode;
			}
			/// <summary>
			/// Sets whether the node carries a value.
			/// </summary>
			public void SetIsParentNode(bool value) {
				_isParentNode = value;
			}
			/// <summary>
			/// Builds the full resource name from the parent prefix and the resource name.
			/// </summary>
			/// <returns></returns>
			public string BuildFullResourceName() {
				var text = GetParentPrefix();
				// With an empty prefix no dot is added; for example prefix "Plugins.Misc" and name
				// "Title" give "Plugins.Misc.Title", while an empty prefix gives just "Title".
				if (!string.IsNullOrEmpty(text)) {
					text = text + ".";
				}
				return text + this.ResourceName;
			}
        }
        #endregion
        #region Sorter
        /// <summary>
        /// The Internal Sorter
        /// </summary>
        /// <typeparam name="T"></typeparam>
        private class ComparisonComparer<T> : IComparer<T>, System.Collections.IComparer {
            /// <summary>
            /// The comparison.
            /// </summary>
            private readonly Comparison<T> _comparison;
            /// <summary>
            /// Initializes a new instance of the <see cref="ComparisonComparer{T}" /> class.
            /// </summary>
            /// <param name="comparison">The comparison.</param>
            public ComparisonComparer(Comparison<T> comparison) {
                _comparison = comparison;
            }

            /// <summary>
            /// Compares the specified x.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <returns></returns>
            public int Compare(T x, T y) {
                return _comparison(x, y);
            }

            /// <summary>
            /// Compares the specified x.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <returns></returns>
            public int Compare(object x, object y) {
                // The cast throws InvalidCastException if an argument is not a T; a null reaches
                // the comparison unchanged for reference types.
                return _comparison((T)x, (T)y);
            }
        }
        #endregion Sorter
    }
}
