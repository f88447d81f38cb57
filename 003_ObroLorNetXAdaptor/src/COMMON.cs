using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroLor.Net.XAdaptor
{
    public static class COMMON
    {
        public static bool FIX_INFO_MODE;

        [DllImport("winmm.dll")]
        public static extern uint timeGetTime();

        [return: MarshalAs(UnmanagedType.Bool)]

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetLocalTime(ref ObroLor.Net.BaseProtocol.SYSTEMTIME st);

        /// <summary>
        /// 문자열을 변환할 타입과 실패시 대표할 값 전달하여 제네릭 함수로 결과를 반환
        /// <para> 반환하는 String 에 존자하는 정수형 숫자 존재시 int, uint 형으로 타입지정후 엔티티에 넘겨주시길...</para>
        /// </summary> 
        /// <typeparam name="T"> Entity Property Type</typeparam> 
        /// <param name="strText">해당 엔티티에 전달할 String 형태의 텍스트(StringNumber등을 참조할 것)</param>
        /// <param name="objFailValue">tryConvert 실패시 대표할 값</param>
        /// <returns></returns>        
        public static T ConvertTextToTryValue<T>(string strText, object objFailValue)
        {
            object objValue = strText;
            int nResult = 0; uint unResult = 0; double dResult = 0;

            // Type Check For Entity Property
            if (typeof(T).ToString().IndexOf("Int") >= 0)
            {   // [SIGNED INT FAMILY] 
                // @ Return Value - Fail Type
                if (!int.TryParse(strText, out nResult))
                    objValue = objFailValue;
                else
                    objValue = nResult;
            }
            // This is an if, not an else-if, so the unsigned check always runs after the signed
            // one.
            if (typeof(T).ToString().IndexOf("UInt") >= 0)
            {   // [UNSIGNED INT FAMILY]
                // @ Return Value - Result Type
                if (!uint.TryParse(strText, out unResult))
                    objValue = objFailValue;
                else
                    objValue = unResult;
            }
            else if (typeof(T).ToString().IndexOf("Double") >= 0)
            {   // [DOUBLE FAMILY]
                // @ Return Value - Result Type
                if (!double.TryParse(strText, out dResult))
                    objValue = objFailValue;
                else
                    objValue = dResult;
            }

            // If T matches no family, the text itself is converted, so a failed parse in
            // Convert.ChangeType throws instead of returning the fail value.
            return (T)Convert.ChangeType(objValue, typeof(T));
        }

        /// <summary>
        /// targetClass에서 name이라는 이름을 가진 필드만 리턴한다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="targetClass"> 대상 클래스 </param>
        /// <param name="name"> 필드 이름 </param>
        /// <returns></returns>
        public static T FindByName<T>(this object targetClass, string name)
            where T : class
        {
            // Only non-public instance fields are searched; when the field is not found GetField
            // returns null and the next line throws.
            FieldInfo fi = targetClass.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return fi.GetValue(targetClass) as T;
        }

        /// <summary>
        /// 필드 이름이 name과 같은 targetClass의 필드를 리턴
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"> 필드 이름 </param>
        /// <param name="targetClass"> 대상 클래스 </param>
        /// <returns></returns>
        public static T FindByName<T>(this string name, object targetClass)
            where T : class
        {
            FieldInfo fi = targetClass.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return fi.GetValue(targetClass) as T;
        }
    }
}
