/*
 * Tests ModelCtrl on the sample ModelTemplate.xml and Models.txt. The template's description
 * section loads into TemplateTable, and the model file loads into ModelTable with column types
 * taken from the template. Models are found by name, and edited values are pushed into the table,
 * saved and reloaded. xUnit makes a new instance for each test, so every test works on its own
 * temporary copy of Models.txt, copied in the constructor and deleted in Dispose, and saving never
 * touches the repository file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ObroLor.PLC.Model;
using Xunit;

namespace ObroLor.Tests.Plc
{
    public class ModelTableTests : IDisposable
    {
        private readonly string _template = PlcKit.RepoFile("001_ObroLorPLC/ModelTemplate.xml");
        /// <summary>
        /// A GUID in the name keeps each instance's copy apart.
        /// </summary>
        private readonly string _models = Path.Combine(Path.GetTempPath(), "models_" + Guid.NewGuid().ToString("N") + ".txt");

        public ModelTableTests() { File.Copy(PlcKit.RepoFile("001_ObroLorPLC/Models.txt"), _models); }

        public void Dispose() { File.Delete(_models); }

        [Fact]
        public void TemplateAndModelFileLoadIntoTables()
        {
            var ctrl = new ModelCtrl(_template, _models);

            Assert.Equal(4, ctrl.TemplateTable.Rows.Count);
            Assert.Equal("Test voltage in V", ctrl.TemplateTable.Rows[1][ModelTemplateDefinition.DescTableValue]);
            Assert.Equal(2, ctrl.ModelTable.Rows.Count);
            // Column types come from the template: Voltage is double, TrayCount compares as a
            // boxed int, and UseScanner as a bool.
            Assert.Equal(typeof(double), ctrl.ModelTable.Columns["Voltage"].DataType);
            Assert.Equal(24, ctrl.ModelTable.Rows[0]["TrayCount"]);
            Assert.Equal(false, ctrl.ModelTable.Rows[1]["UseScanner"]);
            Assert.Equal("ModelName", ctrl.ModelTmpStd.GetPrimaryKey().Name);
            // Saved columns are joined with semicolons in this order, so a model saves as, for
            // example, "MDL-200;24;12;False".
            Assert.Equal("ModelName;Voltage;TrayCount;UseScanner", ctrl.ModelTmpStd.GetSaveModelColName());

            // A section without elements loads empty.
            string bare = _models + ".xml";
            // (?s) lets .* span lines, so the whole Description section, from the first opening
            // tag to the last closing tag, becomes an empty element.
            File.WriteAllText(bare, Regex.Replace(File.ReadAllText(_template), "(?s)<Description>.*</Description>", "<Description />"));
            var plain = new ModelCtrl(bare, _models);
            Assert.Empty(plain.TemplateTable.Rows);
            Assert.Equal(2, plain.ModelTable.Rows.Count);
            File.Delete(bare);
        }

        [Fact]
        public void ModelIsFoundByKey()
        {
            var ctrl = new ModelCtrl(_template, _models);

            var model = ctrl.FindElement("MDL-200");
            Assert.Equal("24", model.FindKey("Voltage").Value);
            Assert.Equal(24.0, model.FindKey("Voltage").RValue);
            Assert.Equal("MDL-200;24;12;False", model.GetSaveModelValue());
            // A fresh model structure starts with every key's value empty.
            Assert.Equal(string.Empty, ctrl.ModelTmpStd.GetNewModelStructure().FindKey("Voltage").Value);
        }

        [Fact]
        public void UpdatedModelIsSavedAndReloaded()
        {
            var ctrl = new ModelCtrl(_template, _models);
            ctrl.FindElement("MDL-100").FindKey("TrayCount").Value = "30";

            // Copies the edited element values into ModelTable; until then the table still holds
            // the value loaded from the file.
            ctrl.UpdateModelDataTable();
            Assert.Equal(30, ctrl.ModelTable.Rows[0]["TrayCount"]);
            // A null path saves back to the file that was loaded, as the reload from _models
            // shows.
            ctrl.SaveModel(null);

            var reloaded = new ModelCtrl(_template, _models);
            Assert.Equal("MDL-100;12.5;30;True", reloaded.FindElement("MDL-100").GetSaveModelValue());
            Assert.Equal(2, reloaded.ModelTable.Rows.Count);

            // A bool written over a value takes "true" and "1" as ChangeType does.
            ctrl.FindElement("MDL-200").FindKey("UseScanner").Value = "true";
            // Setting the text "true" gives RValue true, and so does "1" below.
            Assert.Equal(true, ctrl.FindElement("MDL-200").FindKey("UseScanner").RValue);
            ctrl.FindElement("MDL-100").FindKey("UseScanner").Value = "1";
            Assert.Equal(true, ctrl.FindElement("MDL-100").FindKey("UseScanner").RValue);
            string fresh = _models + ".new";
            // Saving to a new path leaves _models as it was.
            ctrl.SaveModel(fresh);
            Assert.Equal(true, new ModelCtrl(_template, fresh).FindElement("MDL-200").FindKey("UseScanner").RValue);
            File.Delete(fresh);
        }
    }
}
