/*
 * Records, for each hierarchy depth counted from a root path, whether parameters hang at that
 * depth; index 0 is the root. Paths are '|'-separated segments built by the _Get...AbsolutePath
 * helpers, and a level is the segment count minus the root's segment count.
 */
using System;
using System.Collections.Generic;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
	internal sealed class HierarchyLevelList : List<bool>
	{
		private int m_rootLevel;
		public HierarchyLevelList(string strRootLevelPath)
		{
			this.m_rootLevel = this.GetRelativeLevelFromPath(strRootLevelPath);
			this.Add(false);
		}
		public void AddLevel(string strLevelPath)
		{
			this.AddLevel(strLevelPath, false);
		}
		/// <summary>
		/// Example: with root "A" (m_rootLevel 1), AddLevel("A|GRP#g|PRM#p", true) gives 3 - 1 = 2,
		/// minus 1 = 1. The list grows to two entries and index 1 becomes true, marking the
		/// parent's depth.
		/// </summary>
		public void AddLevel(string strLevelPath, bool isParameter)
		{
			int level = this.GetRelativeLevelFromPath(strLevelPath);
			if (isParameter)
			{
				level--;
			}
			while (this.Count <= level)
			{
				this.Add(false);
			}
			if (isParameter)
			{
				base[level] = true;
			}
		}
		public static string _GetParameterAbsolutePath(string strParamId, string strParentPath)
		{
			return strParentPath + "|PRM#" + strParamId;
		}
		public static string _GetConfigAbsolutePath(string strConfigId, string strParentPath)
		{
			return strParentPath + "|CFG#" + strConfigId;
		}
		public static string _GetGroupAbsolutePath(string strGroupId, string strParentPath)
		{
			return strParentPath + "|GRP#" + strGroupId;
		}
		/// <summary>
		/// The prefix must end at a segment boundary: "A|B1" is not under "A|B", while "A|B" itself
		/// and "A|B|C" are.
		/// </summary>
		public static bool _IsSubElementOf(string elementId, string parentId)
		{
			bool result = elementId.StartsWith(parentId);
			if (result)
			{
				if (elementId.Length > parentId.Length && elementId.Substring(parentId.Length, 1) != "|")
				{
					result = false;
				}
			}
			return result;
		}
		public bool IsLastLevel(string strLevelPath)
		{
			bool result = false;
			int relativeLevelFromPath = this.GetRelativeLevelFromPath(strLevelPath);
			// The root (level 0) never counts as last, even when it is the only level.
			if (relativeLevelFromPath > 0 && relativeLevelFromPath == this.Count - 1)
			{
				result = true;
			}
			return result;
		}
		public bool IsRootLevel(string strLevelPath)
		{
			int relativeLevelFromPath = this.GetRelativeLevelFromPath(strLevelPath);
			return relativeLevelFromPath == 0;
		}
		public int GetRelativeLevelFromPath(string strLevelPath)
		{
			int segmentCount = strLevelPath.Split(new string[]
			{
				"|"
			}, StringSplitOptions.RemoveEmptyEntries).Length;
			return segmentCount - this.m_rootLevel;
		}
	}
}
