/*
 * Holds table column descriptions and lets callers walk a set of tables with foreach. Each XTable
 * keeps one column per position across its five lists. XTableInfo keeps its own array of the
 * tables. TableEnum steps through that array one table at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObroLor.Net
{
    /// <summary>
    /// Index i of every list describes the same column, and the lists stay aligned only while
    /// entries are added through XTableAdd.
    /// </summary>
    [Serializable]
    public class XTable
    {
        public string tableName;
        public List<int> lstIndex;
        public List<string> lstName;
        public List<Type> lstType;
        public List<int> lstCharSize;
        public List<bool> lstNullAble;

        public XTable(string fName)
        {
            tableName = fName;
            lstIndex = new List<int>();
            lstName = new List<string>();
            lstType = new List<Type>();
            lstCharSize = new List<int>();
            lstNullAble = new List<bool>();
        }

        /// <summary>
        /// Appends one value to each of the five lists, so every column takes the same position in
        /// all of them; duplicate indexes or names are accepted.
        /// </summary>
        public void XTableAdd(int iIndex, string strName, Type SetType, int iCharSize, bool bNullable)
        {
            lstIndex.Add(iIndex);
            lstName.Add(strName);
            lstType.Add(SetType);
            lstCharSize.Add(iCharSize);
            lstNullAble.Add(bNullable);
        }
    }

    [Serializable]
	public class XTableInfo: IEnumerable
	{
        public XTable[] _table;

        /// <summary>
        /// Copies the element references into a new array, so later slot changes in the caller's
        /// array do not show here, but the XTable objects themselves are shared.
        /// </summary>
        public XTableInfo(XTable[] pArrayTable)
        {
            _table = new XTable[pArrayTable.Length];
            for (int i = 0; i < pArrayTable.Length; i++)
            {
                _table[i] = pArrayTable[i];
            }
        }

        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// The typed method lets foreach bind to TableEnum directly and get XTable items without
        /// casts; each call starts a fresh enumerator before the first table.
        /// </summary>
        public TableEnum GetEnumerator()
        {
            return new TableEnum(_table);
        }
    }

    [Serializable]
    public class TableEnum : IEnumerator
    {
        /// <summary>
        /// This is the same array instance as XTableInfo._table, not a copy.
        /// </summary>
        public XTable[] _table;
        
        // Enumerators are positioned before the first element
        // until the first MoveNext() call.
        int position = -1;

        public TableEnum(XTable[] list)
        {
            _table = list;
        }

        public bool MoveNext()
        {
            position++;
            // After the end, position keeps growing and every further call returns false.
            return (position < _table.Length);
        }

        public void Reset()
        {
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public XTable Current
        {
            get
            {
                // Position -1 (before the first MoveNext) or Length (after the end) is out of
                // range, and that case is reported as InvalidOperationException.
                try
                {
                    return _table[position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

    }
}
