/*
 * Finds rows of a DataTable by comparing one column's cell, turned to text with ToString, against
 * a given string with an exact match. FindDataRow returns every matching row in table order.
 * GetDataRowHandle returns only the first match's position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace ObroLor.Net.Platform.Common
{
    public static class DataTableQuery
    {
        public static List<DataRow> FindDataRow(DataTable dtTable, string strKeyName, string strFindingValue)
        {
            List<DataRow> listDatarow = (from dtRow in dtTable.AsEnumerable()
                                         where dtRow[strKeyName].ToString() == strFindingValue
                                         select dtRow).ToList();

            return listDatarow;
        }

        public static int GetDataRowHandle(DataTable dtTable, string strKeyFieldName, string strComparingValue)
        {
            // Counts the rows passed so far, so a match in the third row returns 2. If no row
            // matches, the result is -1.
            int iRowHandle = 0;

            foreach (DataRow dtRow in dtTable.AsEnumerable())
            {
                if (dtRow[strKeyFieldName].ToString() == strComparingValue)
                    return iRowHandle;

                iRowHandle += 1;
            }

            return -1;
        }
    }
}
