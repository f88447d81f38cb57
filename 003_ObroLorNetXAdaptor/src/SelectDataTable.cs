/*
 * Builds an enum type at runtime from a list of table names, keeps it in static fields and saves
 * it as SaveListEnums.dll in the working directory. GetCurrentType only returns something after
 * MakeDicList has run; before that it returns null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

namespace ObroLor.Net.XAdaptor
{
    public static class SelectDataTable
    {
        static Enum MakeCurrent;
        static Type MakeType;
        static SelectDataTable()
        {           
        }
        /// <summary>
        /// Returns the type built by the latest MakeDicList call; a later call replaces it.
        /// </summary>
        static public Type GetCurrentType()
        {
            return MakeType;
        }
        public static void MakeDicList(string[] strTableName)
        {
            AppDomain myDomain = AppDomain.CurrentDomain;
            AssemblyName myAsmName = new AssemblyName("SaveListEnums");
            AssemblyBuilder myAsmBuilder = myDomain.DefineDynamicAssembly(myAsmName, AssemblyBuilderAccess.RunAndSave);

            ModuleBuilder myModule = myAsmBuilder.DefineDynamicModule(myAsmName.Name, myAsmName.Name + ".dll");
            EnumBuilder myEnum = myModule.DefineEnum("EnumeratedTypes.SaveListEnum", TypeAttributes.Public, typeof(int));
            // Table names are numbered from 1 because 0 is taken by None. For example, {"A","B"}
            // gives None=0, A=1, B=2.
            int nCnt = 1;
          
            myEnum.DefineLiteral("None", 0);
            foreach (string StrName in strTableName)
                myEnum.DefineLiteral(StrName, nCnt++);
            MakeType = myEnum.CreateType();
            MakeCurrent = (Enum)Activator.CreateInstance(myEnum.CreateType());

            // An existing SaveListEnums.dll in the working directory is deleted first, and then
            // the new assembly is saved.
            string definePath = Directory.GetCurrentDirectory() + "\\" + "SaveListEnums.dll";
            if (File.Exists(definePath))
                File.Delete(definePath);
            myAsmBuilder.Save(myAsmName.Name + ".dll");
        }
    }
}
