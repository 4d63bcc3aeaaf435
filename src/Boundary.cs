/*
 * Stores layout data set from outside: a box size as a Vector3, and a record of text rows and the
 * longest row that is created on first use.
 */
using UnityEngine;

public class Boundary : MonoBehaviour
{
	public Vector3 extents { get; private set; }

	public void Set(float x, float y, float z)
	{
		extents = new Vector3(x, y, z);
	}

	private textData m_TextData = null;
	/// <summary>
	/// The first call creates the record and later calls overwrite it in place, so a reference from
	/// GetTextData sees the new values. GetTextData returns null until this runs once.
	/// </summary>
	public void setTextData(int _row, int _longestIndex, int _longestChars)
	{
		if (m_TextData == null)
		{
			m_TextData = new textData(_row, _longestIndex, _longestChars);
		}
		else
		{
			m_TextData.setData(_row, _longestIndex, _longestChars);
		}
	}
	
	public textData GetTextData()
	{
		return (m_TextData);
	}

	public class textData
	{
		public int m_Rows { get; private set; }
		public int m_LongestRowIndex { get; private set; }
		public int m_LongestRowChars { get; private set; }

		public textData(int _row, int _longestIndex, int _longestChars)
		{
			m_Rows = _row;
			m_LongestRowIndex = _longestIndex;
			m_LongestRowChars = _longestChars;
		}
		
		public void setData(int _row, int _longestIndex, int _longestChars)
		{
			m_Rows = _row;
			m_LongestRowIndex = _longestIndex;
			m_LongestRowChars = _longestChars;
		}
	}
}
