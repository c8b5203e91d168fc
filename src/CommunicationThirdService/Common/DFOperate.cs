/*
 * Turns a text message of Name=Value cells, separated by '<', '>' and ';', into a typed model
 * object. ModelIsUseful reads the Msg cell to choose a request ("Req") or a confirmation ("Cfm").
 * A factory then reads the Type cell and uses reflection to create the nested Request or Result
 * class of that type from the PMS.Model assembly. GetModel copies each cell whose name matches a
 * public property onto that instance, and GetValue converts the text. Errors are swallowed or
 * logged, so a caller sees only false and an unchanged ref model.
 */
using Newtonsoft.Json;
using PMS.Model.ThirdService.DF;
using System;
using System.Reflection;

namespace CommunicationThirdService.Common
{
    /// <summary>
    /// 东方数据操作类
    /// </summary>
    public class DFOperate
    {
        /// <summary>
        /// Returns true and replaces model only when the text is non-empty, carries Msg=Req, names
        /// a type whose nested Request class is a RequestBase_DF, and every value converts;
        /// otherwise the caller's model is left as it was. For example "&lt;Msg=Req;Type=X;A=1&gt;"
        /// builds PMS.Model.ThirdService.DF.X+Request and sets its A property to 1 if it has one.
        /// </summary>
        internal static bool ModelIsUseful(string strIn, ref RequestBase_DF model)
        {
            bool isUseful = false;
            try
            {
                if (!string.IsNullOrEmpty(strIn))
                {
                    string Msg = GetAttributeValue(strIn, "Msg");
                    if (!string.IsNullOrEmpty(Msg) && Msg == "Req")
                    {
                        RequestBase_DF _model = ProtocolModelCreateFactory_Req(strIn);
                        if (_model != null && GetModel(_model, strIn) == true)
                        {
                            model = _model;
                            isUseful = true;
                        }
                    }
                }
            }
            catch
            {

            }
            return isUseful;
        }

        /// <summary>
        /// Same flow as the request overload, but it requires Msg=Cfm and builds the nested Result
        /// class, which must be a ResultBase_DF.
        /// </summary>
        internal static bool ModelIsUseful(string strIn, ref ResultBase_DF model)
        {
            bool isUseful = false;
            try
            {
                if (!string.IsNullOrEmpty(strIn))
                {
                    string Msg = GetAttributeValue(strIn, "Msg");
                    if (!string.IsNullOrEmpty(Msg) && Msg == "Cfm")
                    {
                        ResultBase_DF _model = ProtocolModelCreateFactory_Cfm(strIn);
                        if (_model != null && GetModel(_model, strIn) == true)
                        {
                            model = _model;
                            isUseful = true;
                        }
                    }
                }
            }
            catch
            {

            }
            return isUseful;
        }

        /// <summary>
        /// 通用报文产生工厂,生成各种报文
        /// </summary>
        /// <param name="strIn"></param>
        /// <returns></returns>
        protected static RequestBase_DF ProtocolModelCreateFactory_Req(string strIn)
        {
            // A missing Type cell gives an empty msgType, so the type name cannot resolve and the
            // method returns null.
            RequestBase_DF model = null;
            string msgType = GetAttributeValue(strIn, "Type");

            try
            {
                // The '+' is the reflection separator for a nested type, so this asks for the
                // class Request declared inside the class named by Type. An instance that is not a
                // RequestBase_DF makes the cast throw, which is logged and yields null.
                Object result = GetOperateModel("PMS.Model.ThirdService.DF." + msgType + "+Request");
                if (result != null)
                {
                    model = (RequestBase_DF)result;
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog(ex.ToString());
            }

            return model;
        }

        protected static ResultBase_DF ProtocolModelCreateFactory_Cfm(string strIn)
        {
            ResultBase_DF model = null;
            string msgType = GetAttributeValue(strIn, "Type");

            try
            {
                Object result = GetOperateModel("PMS.Model.ThirdService.DF." + msgType + "+Result");
                if (result != null)
                {
                    model = (ResultBase_DF)result;
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog(ex.ToString());
            }

            return model;
        }

        /// <summary>
        /// Loads the assembly by its simple name and calls the parameterless constructor. An
        /// unknown type name makes CreateInstance return null, and any load or constructor
        /// exception is also turned into null.
        /// </summary>
        protected static object GetOperateModel(string modelName)
        {
            object result = null;
            try
            {
                Assembly asmb = System.Reflection.Assembly.Load("PMS.Model");
                result = asmb.CreateInstance(modelName);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Returns the value of the first cell that is exactly Name=Value with a single '='. Cells
        /// whose value contains '=' are skipped, and the literal value None counts as absent. The
        /// name match is case-sensitive; a missing name or a null input gives an empty string.
        /// </summary>
        internal static string GetAttributeValue(string strIn, string AttributeName)
        {
            string result = string.Empty;
            try
            {
                string[] strValue = strIn.Split(new char[] { '<', '>', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strCell in strValue)
                {
                    string[] cellValue = strCell.Split('=');
                    if (cellValue.Length == 2 && cellValue[0] == AttributeName && cellValue[1] != "None")
                    {
                        result = cellValue[1];
                        break;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Applies every cell, Msg and Type included, to the model, and ignores names with no
        /// matching property, so true only means nothing threw. A value that fails conversion, such
        /// as "abc" for an int property, throws out of SetValue and stops the loop: earlier
        /// properties stay set, but the method returns false.
        /// </summary>
        protected static bool GetModel(object modelType, string strIn)
        {
            bool result = false;
            try
            {
                string[] strValue = strIn.Split(new char[] { '<', '>', ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string strCell in strValue)
                {
                    string[] cellValue = strCell.Split('=');
                    if (cellValue.Length == 2 && cellValue[1] != "None")
                    {
                        SetValue(modelType, cellValue);
                    }
                }

                result = true;
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// Names are compared case-sensitively and ordinally. When GetValue returns null, for an
        /// empty value or an unsupported type, the property keeps its default.
        /// </summary>
        protected static void SetValue(object model, string[] content)
        {
            PropertyInfo[] props = model.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                if (string.Equals(prop.Name, content[0]))
                {
                    Object msg = GetValue(content[1], prop.PropertyType);
                    if (msg != null)
                    {
                        prop.SetValue(model, msg, null);
                        break;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Handles string, DateTime, decimal, float and int, plus their nullable forms; any other
        /// type, or empty content, returns null. Convert uses the current culture and throws
        /// FormatException on bad text, which GetModel catches.
        /// </summary>
        protected static object GetValue(string content, Type valueType)
        {
            Object result = null;
            if (!string.IsNullOrEmpty(content))
            {
                if (valueType == typeof(string))
                {
                    result = content;
                }
                else if (valueType == typeof(DateTime) || valueType == typeof(DateTime?))
                {
                    result = Convert.ToDateTime(content);
                }
                else if (valueType == typeof(decimal) || valueType == typeof(decimal?))
                {
                    result = Convert.ToDecimal(content);
                }
                else if (valueType == typeof(float) || valueType == typeof(float?))
                {
                    result = Convert.ToSingle(content);
                }
                else if (valueType == typeof(int) || valueType == typeof(int?))
                {
                    result = Convert.ToInt32(content);
                }
            }

            return result;
        }
    }
}
