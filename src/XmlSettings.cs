using System;
using System.Xml;
using System.IO;

namespace Telranor
{
    /// <summary>
    /// Class to manage reading/writing to/from application settings XML using xpath.
    /// </summary>
    class XmlSettings
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the XmlSettings class.
        /// </summary>
        /// <param name="filePath">File path to the XML file.</param>
        public XmlSettings(string filePath)
            : this(filePath, "settings")
        {
        }

        /// <summary>
        /// Creates a new instance of the XmlSettings class.
        /// </summary>
        /// <param name="filePath">File path to the XML file.</param>
        /// <param name="rootName">Name of the root node.</param>
        public XmlSettings(string filePath, string rootName)
        {
            // Both fields must be assigned before Load, because Load and CreateSettingsFile read
            // them.
            _filePath = filePath;
            _rootName = rootName;

            Load();
        }

        #endregion

        #region PrivateVariables

        private string _filePath = "";
        private XmlDocument _xmlDocument = new XmlDocument();
        private string _rootName = "";

        #endregion

        #region Public Methods

        public void Load()
        {
            // A missing file, or one that fails to parse, is replaced on disk at once by an empty
            // root document.
            if (File.Exists(_filePath))
            {
                try
                {
                    _xmlDocument.Load(_filePath);
                }
                catch (Exception)
                {
                    CreateSettingsFile();
                }
            }
            else
                CreateSettingsFile();
        }

        /// <summary>
        /// Creates a default settings file with the proper element names
        /// and all initial values set to empty.
        /// </summary>
        private void CreateSettingsFile()
        {
            InitializeXmlDocument();
            Save();
        }

        /// <summary>
        /// Initializes the xml document with an empty root node.
        /// </summary>
        private void InitializeXmlDocument()
        {
            // rootName is inserted without escaping, so it must be a valid XML element name or
            // LoadXml throws.
            _xmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<" + _rootName + "></" + _rootName + ">");
        }

        /// <summary>
        /// Saves out the settings file.
        /// </summary>
        public void Save()
        {
            Save(_filePath);
        }

        /// <summary>
        /// Saves out the settings file to the specified path.
        /// </summary>
        /// <param name="filePath">Path to save out the file to.</param>
        public void Save(string filePath)
        {
            _xmlDocument.Save(filePath);
        }

        /// <summary>
        /// Clears all of the settings.
        /// </summary>
        public void Clear()
        {
            // Only the in-memory document is reset; the file changes on the next Save.
            InitializeXmlDocument();
        }

        /// <summary>
        /// Deletes the specified setting from our settings file.
        /// </summary>
        /// <param name="xPath">Relative XPath to the node to be deleted.</param>
        public void DeleteSetting(string xPath)
        {
            // Paths are resolved from the document node with the root name in front, so
            // "window/width" becomes "settings/window/width".
            XmlNode node = _xmlDocument.SelectSingleNode(_rootName + "/" + xPath);
            if (node != null)
                node.ParentNode.RemoveChild(node);
        }

        /// <summary>
        /// Deletes the specified setting nodes from our settings file.
        /// </summary>
        /// <param name="xPath">Relative XPath to the nodes to be deleted.</param>
        public void DeleteSiblingSettings(string xPath)
        {
            XmlNodeList nodes = _xmlDocument.SelectNodes(_rootName + "/" + xPath);
            foreach (XmlNode node in nodes)
                node.ParentNode.RemoveChild(node);
        }

        #region GetSetting/SetSetting Methods

        #region Int

        /// <summary>
        /// Gets the setting at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <param name="defaultValue">The default value to use if the setting was not found.</param>
        /// <returns>The setting at the specified XPath, or the default value if not found.</returns>
        public int GetSetting(string xPath, int defaultValue)
        {
            // A missing node gives back the default as a string, which converts back to the same
            // int. Text that is not a number falls back to defaultValue.
            string defaultStringValue = Convert.ToString(defaultValue);
            string val = GetSetting(xPath, defaultStringValue);

            try
            { return Convert.ToInt32(val); }
            catch { return defaultValue; }
        }

        /// <summary>
        /// Sets the setting at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <param name="value">Value to be set to.</param>
        public void SetSetting(string xPath, int value)
        {
            string stringValue = Convert.ToString(value);
            SetSetting(xPath, stringValue);
        }

        #endregion

        #region String

        /// <summary>
        /// Gets the setting at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <param name="defaultValue">The default value to use if the setting was not found.</param>
        /// <returns>The setting at the specified XPath, or the default value if not found.</returns>
        public string GetSetting(string xPath, string defaultValue)
        {
            // Only the first match is used, and InnerText joins the text of all its descendants.
            XmlNode node = _xmlDocument.SelectSingleNode(_rootName + "/" + xPath);
            if (node != null)
                return node.InnerText;

            return defaultValue;
        }

        /// <summary>
        /// Gets the count of matching settings at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <returns>The number of settings matching the specified XPath.</returns>
        public int GetSiblingSettingCount(string xPath)
        {
            return _xmlDocument.SelectNodes(_rootName + "/" + xPath).Count;
        }

        /// <summary>
        /// Gets the setting at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <param name="index">Zero based index of the sibling node.</param>
        /// <param name="defaultValue">The default value to use if the setting was not found.</param>
        /// <returns>The setting at the specified XPath, or the default value if not found.</returns>
        public string GetSiblingSetting(string xPath, int index, string defaultValue)
        {
            XmlNodeList nodes = _xmlDocument.SelectNodes(_rootName + "/" + xPath);
            // A negative or too-large index returns the default rather than throwing.
            if (index >= 0 && index < nodes.Count)
                return nodes[index].InnerText;

            return defaultValue;
        }

        /// <summary>
        /// Gets the setting at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <param name="index">Zero based index of the sibling node.</param>
        /// <param name="defaultValue">The default value to use if the setting was not found.</param>
        /// <returns>The setting at the specified XPath, or the default value if not found.</returns>
        public int GetSiblingSetting(string xPath, int index, int defaultValue)
        {
            XmlNodeList nodes = _xmlDocument.SelectNodes(_rootName + "/" + xPath);
            if (index >= 0 && index < nodes.Count)
            {
                try
                { return Convert.ToInt32(nodes[index].InnerText); }
                catch { return defaultValue; }
            }

            return defaultValue;
        }

        /// <summary>
        /// Sets the setting at the specified XPath value.
        /// </summary>
        /// <param name="xPath">Relative XPath to the desired setting.</param>
        /// <param name="value">Value to be set to.</param>
        public void SetSetting(string xPath, string value)
        {
            // Missing elements along the path are created, so the set always succeeds for a path
            // of plain element names.
            XmlNode node = _xmlDocument.SelectSingleNode(_rootName + "/" + xPath);
            if (node == null)
                node = CreateMissingNode(xPath);

            node.InnerText = value;
        }

        /// <summary>
        /// Sets the setting at the specified XPath value.
        /// </summary>
        /// <param name="siblingXPath">Relative XPath to the sibling nodes.</param>
        /// <param name="settingXPath">Relative XPath from the sibling node to the setting value.</param>
        /// <param name="index">Index of the sibling node.</param>
        /// <param name="value">Value to set the setting to.</param>
        public void SetSiblingSetting(string siblingXPath, string settingXPath, int index, string value)
        {
            // A negative index is ignored and nothing is written.
            if (index < 0)
                return;

            // This guarantees at least index + 1 matching siblings, so the indexer below stays in
            // range.
            CreateSiblingNodes(siblingXPath, index);
            XmlNode node = _xmlDocument.SelectNodes(_rootName + "/" + siblingXPath)[index];
            
            CreateMissingNode(node, settingXPath).InnerText = value;
        }

        #endregion

        #endregion

        #region Helper Methods

        /// <summary>
        /// Creates the missing node at the specified XPath.
        /// </summary>
        /// <param name="xPath">XPath to the missing node.</param>
        /// <returns>The missing node that was created.</returns>
        private XmlNode CreateMissingNode(string xPath)
        {
            XmlNode parentNode = _xmlDocument.SelectSingleNode(_rootName);

            return CreateMissingNode(parentNode, xPath);
        }

        /// <summary>
        /// Creates the missing node at the specified XPath.
        /// </summary>
        /// <param name="parentNode">Parent node to run our XPath from.</param>
        /// <param name="relativeXPath">Relative XPath to the missing node.</param>
        /// <returns>The missing node that was created.</returns>
        private XmlNode CreateMissingNode(XmlNode parentNode, string relativeXPath)
        {
            string trimmedXPath = "";

            // Each segment is written out as a tag name, so every segment must be a plain element
            // name with no predicate, axis or attribute.
            string[] nodes = relativeXPath.Split('/');
            XmlNode parent = parentNode;

            foreach (string node in nodes)
            {
                trimmedXPath = node;
                XmlNode child = parent.SelectSingleNode(trimmedXPath);
                if (child == null)
                {
                    // Setting InnerXml replaces every child of parent with freshly parsed nodes,
                    // so the child is looked up again afterwards rather than built directly.
                    parent.InnerXml = parent.InnerXml + "<" + node + "></" + node + ">";
                    child = parent.SelectSingleNode(trimmedXPath);
                }

                parent = child;
            }

            // The full path is selected again from parentNode, which gives the first match for the
            // whole path.
            return parentNode.SelectSingleNode(relativeXPath);
        }

        /// <summary>
        /// Creates the missing sibling nodes until we reach the desired index.
        /// </summary>
        /// <param name="siblingXPath">Relative XPath to the sibling nodes.</param>
        /// <param name="siblingIndex">Sibling index we want to verify exists.</param>
        private void CreateSiblingNodes(string siblingXPath, int siblingIndex)
        {
            XmlNodeList nodes = _xmlDocument.SelectNodes(_rootName + "/" + siblingXPath);
            int siblingCount = nodes.Count;

            // Check to see if our sibling node exists already.
            if (siblingIndex < siblingCount)
                return;

            // Get the sibling we're cloning from or create a sibling we're cloning from.
            XmlNode baseSiblingNode = null;
            // With no siblings, the first one is created through the full path and counted, so the
            // loop below appends only the rest.
            if (siblingCount == 0)
            {
                baseSiblingNode = CreateMissingNode(siblingXPath);
                siblingCount++;
            }
            else
                baseSiblingNode = nodes[siblingCount - 1];

            // The last path segment names the element to append; "contacts/contact" appends
            // "<contact></contact>" beside the existing ones.
            string[] xPathNames = siblingXPath.Split('/');
            string xPathName = xPathNames[xPathNames.Length - 1];

            XmlNode parentNode = baseSiblingNode.ParentNode;
            // Example: 2 existing siblings and index 4 append 3 elements, leaving 5.
            while (siblingIndex >= siblingCount)
            {
                parentNode.InnerXml = parentNode.InnerXml + "<" + xPathName + "></" + xPathName + ">";

                siblingCount++;
            }
        }

        #endregion

        #endregion
    }
}
