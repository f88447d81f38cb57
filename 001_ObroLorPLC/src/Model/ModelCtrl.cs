/*
 * Loads a parameter template from an XML file and a delimited model file whose first line names
 * the columns. It keeps the parsed records in two forms: as per-record ModelSetupTemplate copies
 * keyed by their ID-key text, and as a typed DataTable. The template must be loaded first, because
 * the description table, the model table's columns and every record's structure are all derived
 * from it. Records are edited through FindElement, which returns the stored object, so
 * UpdateModelDataTable has to run afterwards to rebuild ModelTable. SaveModel writes the records
 * from ModelDataResult, not from the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.PLC.Model
{
    public class ModelCtrl
    {
        public ModelCtrl(string strModelTmpPath, string strModelPath)
        {
            // Every later step reads ModelTmpStd, so it must be assigned before either table is
            // built; a missing template file leaves it with empty dictionaries and the tables get
            // no columns.
            this.ModelTmpStd = new ModelSetupTemplate(strModelTmpPath);
            this.TemplateTable = this.CreateDescDataTable(this.ModelTmpStd);
            this.ModelTable = this.OpenModelData(strModelPath);

            // ModelPath only serves as the default target of SaveModel; the file itself was
            // already read through the parameter.
            this.ModelPath = strModelPath;
        }

        #region Member Variable

        /// <summary>
        /// model template from tmpate xml file
        /// </summary> 
        public ModelSetupTemplate ModelTmpStd { get; set; }

        /// <summary>
        /// model parameter's data result from Recipe(ModelPath)
        /// </summary>
        public Dictionary<string, ModelSetupTemplate> ModelDataResult { get; set; } = null;

        /// <summary>
        /// template data table
        /// </summary>
        public DataTable TemplateTable { get; set; } = null;

        /// <summary>
        /// model data table
        /// </summary>
        public DataTable ModelTable { get; set; } = null;

        /// <summary>
        /// model parameter file path
        /// </summary>
        public string ModelPath { get; set; } = null;

        #endregion

        #region Model Template/DataTable Methods
        /// <summary>
        /// Open Model file return datatable.
        /// </summary> 
        private DataTable OpenModelData(string strModelPath)
        {
            DataTable dtResult = new DataTable();
            List<string> lstModelData = null;
            // Columns come from the template whether or not the model file exists, so ModelTable
            // keeps the template's schema even when it ends up with no rows.
            this.CreateDTTemplate(dtResult, this.ModelTmpStd);

            // With no file, or a file with no lines, ReadModelData gets nothing and returns null,
            // so ModelDataResult is null and the table stays empty.
            if (File.Exists(strModelPath))
            {
                lstModelData = this.OpenModelFile(strModelPath);
            }

            this.ModelDataResult = this.ReadModelData(lstModelData, this.ModelTmpStd);

            // model file -> table
            this.CreateModelDatatable(dtResult, this.ModelDataResult);
            return dtResult;
        }

        /// <summary>
        /// Open Template(.xml) ->  Create DataTable for alias.
        /// </summary> 
        private DataTable CreateDescDataTable(ModelSetupTemplate model_tmpstd)
        {
            DataTable dtModelTmp = new DataTable();

            // Two fixed columns hold one row per description element: its name and its alias text.
            dtModelTmp.Columns.Add(ModelTemplateDefinition.DescTableName);
            dtModelTmp.Columns.Add(ModelTemplateDefinition.DescTableValue);


            foreach (string strElemName in model_tmpstd.ModelDescriptionDictionary.Keys)
            {
                DataRow newrow = dtModelTmp.NewRow();

                newrow[ModelTemplateDefinition.DescTableName] = model_tmpstd.ModelDescriptionDictionary[strElemName].Name;
                newrow[ModelTemplateDefinition.DescTableValue] = model_tmpstd.ModelDescriptionDictionary[strElemName].Desc;

                dtModelTmp.Rows.Add(newrow);
            }

            return dtModelTmp;
        }

        /// <summary>
        /// Create Datatable for real model.
        /// </summary> 
        private void CreateDTTemplate(DataTable dtResult, ModelSetupTemplate model_tmpstd)
        {
            foreach (string strElemName in model_tmpstd.ModelDataDictionary.Keys)
            {
                DataRow newrow = dtResult.NewRow();
                // The element's DataType string is resolved to a .NET type for the column; a
                // string that resolves to null ends the loop, so that element and all following
                // ones get no column.
                var rtype = CommonUtil.GetType(model_tmpstd.ModelDataDictionary[strElemName].DataType);

                if (rtype == null)
                    return;

                dtResult.Columns.Add(model_tmpstd.ModelDataDictionary[strElemName].Name, rtype).Caption = model_tmpstd.ModelDataDictionary[strElemName].Desc;
                // The ID-key column gets a uniqueness constraint, so adding two rows with equal
                // key cells raises a ConstraintException, which CreateModelDatatable catches.
                if (model_tmpstd.ModelDataDictionary[strElemName].IsIDKey)
                    dtResult.Columns[model_tmpstd.ModelDataDictionary[strElemName].Name].Unique = true;
            }
        }

        /// <summary>
        /// Open Template(.xml) -> Create datatable for real model's element.
        /// </summary> 
        private void CreateModelDatatable(DataTable dtResult, Dictionary<string, ModelSetupTemplate> vModelData)
        {
            try
            {
                if (vModelData == null)
                {
                    return;
                }

                // One row per record; cells whose converted value is null are left unset and stay
                // DBNull. The keys are element names, the same strings CreateDTTemplate used as
                // column names.
                foreach (var model in vModelData.Values)
                {
                    DataRow newrow = dtResult.NewRow();
                    foreach (string key in model.ModelDataDictionary.Keys)
                    {
                        ModelSetupTemplate.ModelElementData data = model.ModelDataDictionary[key];

                        var converted_data = data.RValue;
                        if (converted_data == null)
                        {
                            continue;
                        }

                        newrow[key] = converted_data;
                    }

                    dtResult.Rows.Add(newrow);
                }
            }
            catch (Exception ex)
            {
                // An exception here, such as a key missing from the columns or a duplicate key
                // cell, stops the filling; rows already added remain.
                MessageOutput.ConsoleWrite("Error in CreateModelDatatable. Error Message: " + ex.Message, ConsoleColor.Red);
            }

        }

        /// <summary>
        ///  Update datatable for real model.
        /// </summary> 
        public void UpdateModelDataTable()
        {
            // Clear removes rows but keeps columns and constraints, so the rebuild reuses the
            // schema and shows values changed through FindElement.
            this.ModelTable.Clear();
            this.CreateModelDatatable(this.ModelTable, this.ModelDataResult);
        }

        /// <summary>
        /// Read model file, -> dictionary for real model.
        /// </summary> 
        private Dictionary<string, ModelSetupTemplate> ReadModelData(List<string> vstrModel, ModelSetupTemplate model_tmpstd)
        {
            if (vstrModel == null || vstrModel.Count <= 0)
            {
                return null;
            }

            Dictionary<string, ModelSetupTemplate> dicResult = new Dictionary<string, ModelSetupTemplate>();

            // The header line names the columns; each character of ModelFileDelimiter acts as a
            // separator and empty entries are dropped, so a trailing delimiter adds no column.
            List<string> vstrColumn = vstrModel[0].Split(ModelTemplateDefinition.ModelFileDelimiter.ToCharArray()).Where(x => x != string.Empty).ToList();

            // This removes the header from the caller's list, so the loop below sees data lines
            // only.
            vstrModel.RemoveAt(0);
            try
            {
                foreach (string strRow in vstrModel)
                {
                    // Data lines keep empty entries so each field stays at its header position;
                    // e.g. with a comma delimiter, header "ID,Name" and line "A1," give ID = "A1"
                    // and Name = "".
                    List<string> vstrModelLine = strRow.Split(ModelTemplateDefinition.ModelFileDelimiter.ToCharArray()).ToList();
                    // Each record starts as a deep copy of the template, so records share no
                    // element objects.
                    var new_model = model_tmpstd.GetNewModelStructure();

                    bool bResult = this.CreateModelData(vstrColumn, vstrModelLine, new_model);

                    if (bResult == false)
                    {
                        continue;
                    }

                    // The record is keyed by the raw text of its ID-key element. A duplicate key
                    // makes Add throw, which ends the loop through the catch below; records read
                    // up to then are still returned.
                    var strKeyValue = new_model.GetPrimaryKey().Value;
                    dicResult.Add(strKeyValue, new_model);

                }
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite("Error occured in ModelCtrl.ReadModelData. Error Message: " + ex.Message, ConsoleColor.Red);
            }

            return dicResult;
        }

        /// <summary>
        /// Create model data parameter using from file.
        /// </summary> 
        private bool CreateModelData(List<string> vstrColumn, List<string> vstrModelLine, ModelSetupTemplate newModel)
        {
            string strColumnName = string.Empty;
            try
            {
                // Fields are matched to header names by position. A header name absent from the
                // template, or a line with fewer fields than the header, throws and rejects the
                // record. Fields past the header count are ignored.
                for (int i = 0; i < vstrColumn.Count; i++)
                {
                    strColumnName = vstrColumn[i];
                    newModel.ModelDataDictionary[strColumnName].Value = vstrModelLine[i];
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite("Error to find a column or a value. Column Name: " + strColumnName + "\n - Error Message: " + ex.Message, ConsoleColor.Red);
                return false;
            }
        }

        /// <summary>
        /// Open Model file.'
        /// </summary> 
        private List<string> OpenModelFile(string strPath)
        {
            List<string> returnValue = new List<string>();

            // Blank lines are kept too; a blank line splits into one empty field, so with two or
            // more columns it is rejected in CreateModelData.
            FileStream aFile = new FileStream(strPath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(aFile);

            while (!sr.EndOfStream)
            {
                returnValue.Add(sr.ReadLine());
            }

            sr.Close();
            aFile.Close();

            return returnValue;
        }

        /// <summary>
        /// find real model element, using model's key-element.
        /// </summary> 
        public ModelSetupTemplate FindElement(string strKey)
        {
            // Returns the stored record itself, so changes to its elements go straight into
            // ModelDataResult and are written by SaveModel; an unknown key throws
            // KeyNotFoundException.
            return this.ModelDataResult[strKey];
        }

        /// <summary>
        /// Save model using model object.
        /// </summary> 
        public void SaveModel(string strPath)
        {
            // A null or empty argument saves to the path given to the constructor.
            string strModelPath = string.IsNullOrEmpty(strPath) ? this.ModelPath : strPath;

            // FileMode.Create overwrites any existing file at that path.
            FileStream aFile = new FileStream(strModelPath, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(aFile);

            // model template column
            sw.WriteLine(this.ModelTmpStd.GetSaveModelColName());

            // model values
            foreach (var model in this.ModelDataResult.Values)
            {
                // Values come out in the header's element order because every record's dictionary
                // was cloned from the template by adding keys in its order; the stored Value texts
                // are written, not the converted values.
                sw.WriteLine(model.GetSaveModelValue());
            }

            sw.Close();
            aFile.Close();


        }

        #endregion
    }
}
