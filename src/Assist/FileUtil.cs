/*
 * Reads and writes small XML settings files in the user's temp folder, each a single ROOT element
 * whose child elements hold values as attributes. GetProjConfigFile and GetTempDataFile locate a
 * per-project or shared file and create an empty ROOT document when it is missing. WriteTempData
 * and WriteGlobleConfig add a named child with empty attributes on first write, then set the given
 * values. The Get methods read one attribute back. The config variants pass attribute names
 * through XmlConvert.EncodeLocalName, while the temp variants use names as given.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ZalreNor.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Assist
{
    public class FileUtil
    {
        /// <summary>
        /// ReadFile and WriteFile pass straight through to FileUtilityMethod.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ReadFile(string fileName)
        {
            return FileUtilityMethod.ReadFile(fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WriteFile(byte[] pReadByte, string fileName)
        {
            return FileUtilityMethod.WriteFile(pReadByte, fileName);
        }

        /// <summary>
        /// The file is named after the document title without its extension, so a title of
        /// Tower.rvt maps to Tower.config in the temp folder. Documents with the same title share
        /// one file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileInfo GetProjConfigFile(Autodesk.Revit.DB.Document doc)
        {
            string strTempFilePath = Path.GetTempPath();

            string strPrjName = Path.GetFileNameWithoutExtension(doc.Title);
            FileInfo projConfigFile = new FileInfo(Path.Combine(strTempFilePath, strPrjName + ".config"));
            if (!projConfigFile.Exists)
            {
                CreateProjXmlFile(projConfigFile.FullName);
            }
            return projConfigFile;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FileInfo GetTempDataFile()
        {
            FileInfo tempDataFile = new FileInfo(Path.GetTempPath() + "tempdata.config");
            if (!tempDataFile.Exists)
            {
                CreateTempXmlFile(tempDataFile.FullName);
            }
            return tempDataFile;
        }

        /// <summary>
        /// Writes only the declaration and an empty ROOT element, which is the shape the read and
        /// write methods below expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateProjXmlFile(string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(node);
            XmlElement root = xmlDoc.CreateElement("", "ROOT", "");
            xmlDoc.AppendChild(root);
            xmlDoc.Save(fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateTempXmlFile(string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(node);
            XmlElement root = xmlDoc.CreateElement("", "ROOT", "");
            xmlDoc.AppendChild(root);
            xmlDoc.Save(fileName);
        }

        //写临时数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteTempData(string FileName, string NodeName, List<String> ConfigStrs, Dictionary<String, String> ConfigDict)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(FileName);
                XmlNode rootNode = xmlDoc.SelectSingleNode("ROOT");
                bool IsExistNode = false;
                for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    if (rootNode.ChildNodes[i].Name == NodeName)
                    {
                        IsExistNode = true;
                        break;
                    }
                }
                if (!IsExistNode)
                {
                    XmlElement childElement = xmlDoc.CreateElement(NodeName);
                    // The child element is attached inside this loop. An empty ConfigStrs
                    // therefore never adds it to ROOT, and no values are written.
                    foreach (String configStr in ConfigStrs)
                    {
                        XmlText xmlText = xmlDoc.CreateTextNode("");
                        rootNode.AppendChild(xmlText);
                        childElement.SetAttribute(configStr, "");
                        rootNode.AppendChild(childElement);
                    }
                    xmlDoc.AppendChild(rootNode);
                    xmlDoc.Save(FileName);
                    xmlDoc.Load(FileName);
                    rootNode = xmlDoc.SelectSingleNode("ROOT");
                }
                foreach (XmlNode node in rootNode)
                {
                    if (node.Name == NodeName)
                    {
                        foreach (KeyValuePair<String, String> item in ConfigDict)
                        {
                            try
                            {
                                // A key with no matching attribute makes Attributes[key] null. The
                                // exception is caught and only that entry is skipped.
                                node.Attributes[item.Key].Value = item.Value;
                            }
                            catch { }
                        }
                    }
                }
                xmlDoc.Save(FileName);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //写GlobleData数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteGlobleConfig(string fileName, Dictionary<string, string> configDict)
        {
            // The file is set Hidden at the end of every write, and saving over a hidden file
            // fails, so its attributes are reset to Normal first. Exceptions here reach the caller
            // and can leave the file unhidden.
            FileInfo fileInfo = new FileInfo(fileName);
            fileInfo.Attributes = FileAttributes.Normal;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            XmlNode rootNode = xmlDoc.SelectSingleNode("ROOT");
            // The attribute names come from ConfigData.GlobleData, and the child is always named
            // Data. Names are encoded so keys that are not valid XML names can still be stored.
            List<string> globleStrs = ConfigData.GlobleData;
            bool isExistNode = false;
            for (int i = 0; i < rootNode.ChildNodes.Count; i++)
            {
                if (rootNode.ChildNodes[i].Name == "Data")
                {
                    isExistNode = true;
                    break;
                }
            }
            if (!isExistNode)
            {
                XmlElement childElement = xmlDoc.CreateElement("Data");
                foreach (string configStr in globleStrs)
                {
                    XmlText xmlText = xmlDoc.CreateTextNode("");
                    rootNode.AppendChild(xmlText);
                    childElement.SetAttribute(XmlConvert.EncodeLocalName(configStr), "");
                    rootNode.AppendChild(childElement);
                }
                xmlDoc.AppendChild(rootNode);
                xmlDoc.Save(fileName);
                xmlDoc.Load(fileName);
                rootNode = xmlDoc.SelectSingleNode("ROOT");
            }
            foreach (XmlNode node in rootNode)
            {
                if (node.Name == "Data")
                {
                    foreach (KeyValuePair<string, string> item in configDict)
                    {
                        try
                        {
                            node.Attributes[XmlConvert.EncodeLocalName(item.Key)].Value = item.Value;
                        }
                        catch { }
                    }
                }
            }
            xmlDoc.Save(fileName);
            fileInfo.Attributes = FileAttributes.Hidden;
        }

        /// <summary>
        /// Reads the attribute from the first child named noodName, encoding the name the same way
        /// WriteGlobleConfig did. A missing file, node or attribute yields an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDataFromConfigFile(string FileName, string noodName, string attributeName)
        {
            string data = "";
            try
            {
                XmlDocument dom = new XmlDocument();
                dom.Load(FileName);
                XmlNode rootNode = dom.SelectSingleNode("ROOT");
                foreach (XmlNode node in rootNode)
                {
                    if (node.Name == noodName)
                    {
                        data = node.Attributes[XmlConvert.EncodeLocalName(attributeName)].Value;
                        break;
                    }
                }
            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// Pairs with WriteTempData, so the attribute name is used unencoded. Any failure yields an
        /// empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDataFromTempFile(string FileName, string noodName, string attributeName)
        {
            string data = "";
            try
            {
                XmlDocument dom = new XmlDocument();
                dom.Load(FileName);
                XmlNode rootNode = dom.SelectSingleNode("ROOT");
                foreach (XmlNode node in rootNode)
                {
                    if (node.Name == noodName)
                    {
                        data = node.Attributes[attributeName].Value;
                        break;
                    }
                }
            }
            catch
            {
            }
            return data;
        }

    }

}
