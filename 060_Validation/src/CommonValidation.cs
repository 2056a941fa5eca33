/*
 * Compares the values of panel objects (IObjectInstance) and finds duplicates among other objects
 * of an IPanelInstance, either from a list of full names or from the indexed elements of an array
 * object. The Find methods build on the StringValuesEqual and BoolValuesTrue checks, and the
 * ShowMessage overloads format a validation error naming the two objects involved. Number tests
 * and version-string helpers round out the class. Every member is static and no state is shared
 * between calls.
 */
using System;
using System.Windows.Forms;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace Validation
{
    public class CommonValidation
    {
        /// <summary>
        /// The private constructor stops instances from being created, so callers use the class
        /// only through its static members.
        /// </summary>
        private CommonValidation()
        {
        }

        /// <summary>
        /// 2 つのオブジェクトの値が同じかどうかを比較する。大文字／小文字は区別する。空の値は一致とみなさない。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool StringValuesEqual(IObjectInstance obj, IObjectInstance obj2)
        {
            // A null object on either side, or a null value, makes the result false rather than
            // throwing.
            if (obj != null && obj2 != null)
            {
                // Only the first value is tested for emptiness, and Convert.ToString turns both
                // values into text first, so an empty first value never counts as a match even
                // when the second is also empty.
                if (obj.Value != null && obj2.Value != null
                    && !string.IsNullOrEmpty(Convert.ToString(obj.Value))
                    && Convert.ToString(obj.Value) == Convert.ToString(obj2.Value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 2 つのオブジェクトの値が同じかどうかを比較する。大文字／小文字を区別するかは引数で指定する。空の値は一致とみなさない。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool StringValuesEqual(IObjectInstance obj, IObjectInstance obj2, bool ignorecase)
        {
            if (obj != null && obj2 != null)
            {
                // ToLower uses the current culture, so case folding follows the user's locale.
                if (ignorecase)
                {
                    if (obj.Value != null && obj2.Value != null
                        && !string.IsNullOrEmpty(Convert.ToString(obj.Value))
                        && Convert.ToString(obj.Value).ToLower() == Convert.ToString(obj2.Value).ToLower())
                        return true;
                }
                else
                {
                    if (obj.Value != null && obj2.Value != null
                        && !string.IsNullOrEmpty(Convert.ToString(obj.Value))
                        && Convert.ToString(obj.Value) == Convert.ToString(obj2.Value))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 2 つのオブジェクトの値がどちらも真かどうかを判定する。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool BoolValuesTrue(IObjectInstance obj, IObjectInstance obj2)
        {
            if (obj != null && obj2 != null)
            {
                // A value counts only when it is actually a boxed Boolean, so a string such as
                // "True" gives false here; two false values also give false.
                if (obj.Value is Boolean)
                    if (obj2.Value is Boolean)
                        if (Convert.ToBoolean(obj.Value) && Convert.ToBoolean(obj2.Value))
                            return true;
            }
            return false;
        }

        /// <summary>
        /// 2 つのオブジェクトの値が同じかどうかを比較する。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool ObjectValuesEqual(IObjectInstance obj, IObjectInstance obj2)
        {
            if (obj != null && obj2 != null)
            {
                // Two Boolean values go to BoolValuesTrue, so this returns true only when both are
                // true; two false values are reported as not equal.
                if (obj.Value is Boolean)
                    if (obj2.Value is Boolean)
                        return BoolValuesTrue(obj, obj2);
                // DateTime equality compares ticks, so the dates must match to the tick and their
                // Kind is not considered.
                if (obj.Value is DateTime)
                    if (obj2.Value is DateTime)
                    {
                        DateTime objDate = (DateTime)obj.Value;
                        DateTime obj2Date = (DateTime)obj2.Value;
                        return objDate == obj2Date;
                    }

                // Any other mix of types is compared as text, case-sensitive, with an empty first
                // value never matching; for example, the int 5 and the string "5" are equal.
                return StringValuesEqual(obj, obj2);
            }
            return false;
        }

        /// <summary>
        /// 2 つの値が同じかどうかを比較する。
        /// </summary>
        /// <param name="val"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static bool ObjectValuesEqual(object val, object val2)
        {
            if (val != null && val2 != null)
            {
                // Unlike the IObjectInstance overload, two false Booleans are equal here, and two
                // empty strings also compare equal in the text comparison.
                if (val is Boolean && val2 is Boolean)
                    return Convert.ToBoolean(val) == Convert.ToBoolean(val2);
                if (val is DateTime && val2 is DateTime)
                    return (DateTime)val == (DateTime)val2;

                // Mixed types fall back to Convert.ToString, so true and "True" match, while the
                // int 1 and the double 1.0 both become "1" and match as well.
                return Convert.ToString(val) == Convert.ToString(val2);
            }
            return false;
        }

        /// <summary>
        /// IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance を取得する。
        /// </summary>
        /// <param name="obj">値の比較をする IObjectInstance</param>
        /// <param name="strIObjectNames">比較する対象とする IPanelInstance 内から選択したオブジェクトのフルネーム</param>
        /// <param name="panel">比較対象となるオブジェクトを含む IPanelInstance</param>
        /// <param name="ignoreCase">大文字／小文字を区別しない場合は true を指定する。</param>
        /// <returns>IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance。見つからない場合は null を返す。</returns>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string[] strIObjectNames, IPanelInstance panel, bool ignoreCase)
        {
            IObjectInstance objTemp = null;
            // The names are checked in array order and the first match is returned, so the earlier
            // names in the list take priority.
            for (int i = 0; i < strIObjectNames.Length; i++)
            {
                objTemp = panel[strIObjectNames[i]];

                // Comparing FullObjectName skips the object being checked when its own name is in
                // the list, so it never matches itself.
                if (obj != null && objTemp != null
                    && obj.FullObjectName != objTemp.FullObjectName
                    && obj.Value != null
                    && objTemp.Value != null)
                {
                    // When both values are Boolean, a match means both are true; in every other
                    // case the values are compared as strings with the chosen case rule.
                    if (obj.Value is Boolean && objTemp.Value is Boolean)
                    {
                        if (BoolValuesTrue(obj, objTemp))
                            return objTemp;
                    }
                    else
                    {
                        if (StringValuesEqual(obj, objTemp, ignoreCase))
                            return objTemp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance を取得する。
        /// 大文字／小文字は区別する。
        /// </summary>
        /// <param name="obj">値の比較をする IObjectInstance</param>
        /// <param name="strIObjectNames">比較する対象とする IPanelInstance 内から選択したオブジェクトのフルネーム</param>
        /// <param name="panel">比較対象となるオブジェクトを含む IPanelInstance</param>
        /// <returns>IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance。見つからない場合は null を返す。</returns>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string[] strIObjectNames, IPanelInstance panel)
        {
            return FindEqualObjectInstance(obj, strIObjectNames, panel, false);
        }

        /// <summary>
        /// IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance を取得する。
        /// </summary>
        /// <param name="obj">値の比較をする IObjectInstance</param>
        /// <param name="strArrayObjectName">配列の情報を持つ IObjectInstance のフルネーム</param>
        /// <param name="strArrayObjectNameWithValueName">値の情報を持つ IObjectInstance のフルネーム（"()" をインデックスで置き換えて使用する）</param>
        /// <param name="panel">比較対象となるオブジェクトを含む IPanelInstance</param>
        /// <param name="ignoreCase">大文字／小文字を区別しない場合は true を指定する。</param>
        /// <returns>IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance。見つからない場合は null を返す。</returns>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string strArrayObjectName, string strArrayObjectNameWithValueName, IPanelInstance panel, bool ignoreCase)
        {
            IObjectInstance objTemp = null;
            // The count stays 0 when the array object is missing or is not an array, and then the
            // loop does not run and null is returned.
            int nArrayCount = 0;

            objTemp = panel[strArrayObjectName];
            if (objTemp != null)
                if (objTemp.IsArray)
                    nArrayCount = objTemp.ObjectCount;

            for (int nCount = 0; nCount < nArrayCount; nCount++)
            {
                // Every "()" in the template gets the current index; for example, "Items().Name"
                // with nCount 2 becomes "Items(2).Name".
                string str = strArrayObjectNameWithValueName.Replace("()", "(" + nCount.ToString() + ")");
                objTemp = panel[str];

                // The FullObjectName check skips the element that is the object being validated.
                if (obj != null && objTemp != null
                    && obj.FullObjectName != objTemp.FullObjectName
                    && StringValuesEqual(obj, objTemp, ignoreCase))
                    return objTemp;
            }

            return null;
        }

        /// <summary>
        /// IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance を取得する。
        /// 大文字／小文字は区別する。
        /// </summary>
        /// <param name="obj">値の比較をする IObjectInstance</param>
        /// <param name="strArrayObjectName">配列の情報を持つ IObjectInstance のフルネーム</param>
        /// <param name="strArrayObjectNameWithValueName">値の情報を持つ IObjectInstance のフルネーム（"()" をインデックスで置き換えて使用する）</param>
        /// <param name="panel">比較対象となるオブジェクトを含む IPanelInstance</param>
        /// <returns>IPanelInstance 内から指定したオブジェクトと同じ値を持つ IObjectInstance。見つからない場合は null を返す。</returns>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, string strArrayObjectName, string strArrayObjectNameWithValueName, IPanelInstance panel)
        {
            return FindEqualObjectInstance(obj, strArrayObjectName, strArrayObjectNameWithValueName, panel, false);
        }

        /// <summary>
        /// IPanelInstance 内から 2 つの指定したオブジェクトとそれぞれ同じ値を持つ IObjectInstance を取得する。
        /// 大文字／小文字は区別する。
        /// </summary>
        /// <param name="obj">値の比較をする IObjectInstance</param>
        /// <param name="objVal2">値の比較をする IObjectInstance</param>
        /// <param name="strArrayObjectName">配列の情報を持つ IObjectInstance のフルネーム</param>
        /// <param name="strArrayObjectNameWithValueName">値の情報を持つ IObjectInstance のフルネーム（"()" をインデックスで置き換えて使用する）</param>
        /// <param name="strArrayObjectNameWithValueName2">値の情報を持つ IObjectInstance のフルネーム（"()" をインデックスで置き換えて使用する）</param>
        /// <param name="panel">比較対象となるオブジェクトを含む IPanelInstance</param>
        /// <returns></returns>
        public static IObjectInstance FindEqualObjectInstance(IObjectInstance obj, IObjectInstance objVal2, string strArrayObjectName, string strArrayObjectNameWithValueName, string strArrayObjectNameWithValueName2, IPanelInstance panel)
        {
            IObjectInstance objTemp = null;
            IObjectInstance objTemp2 = null;
            int nArrayCount = 0;

            // The array object supplies only the element count, and the two templates then address
            // two values inside each element.
            objTemp = panel[strArrayObjectName];
            if (objTemp != null)
                if (objTemp.IsArray)
                    nArrayCount = objTemp.ObjectCount;


            for (int nCount = 0; nCount < nArrayCount; nCount++)
            {
                string str = strArrayObjectNameWithValueName.Replace("()", "(" + nCount.ToString() + ")");
                objTemp = panel[str];

                str = strArrayObjectNameWithValueName2.Replace("()", "(" + nCount.ToString() + ")");
                objTemp2 = panel[str];

                // An element matches only when both of its values equal obj and objVal2
                // respectively, using case-sensitive text comparison, so this finds a duplicate
                // pair of values within a single element.
                if (obj != null && objTemp != null
                    && obj.FullObjectName != objTemp.FullObjectName
                    && StringValuesEqual(obj, objTemp)
                    && objVal2!=null && objTemp2!=null && StringValuesEqual(objVal2, objTemp2))
                    return objTemp;
            }

            return null;
        }


        
        /// <summary>
        /// エラー表示するメッセージを表示する
        /// </summary>
        /// <param name="text"></param>
        /// <param name="args"></param>
        public static void ShowMessage(string text, params object[] args)
        {
            // The caption comes from the VALIDATION_INVALIDVALUE resource string, and the text is
            // a composite format string filled in from args.
            MessageBox.Show(string.Format(text, args), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static void ShowMessage(string text, IObjectInstance obj, IObjectInstance obj2)
        {
            // The Name of each object fills {0} and {1} in the text, in that order.
            CommonValidation.ShowMessage(text, new object[] { obj.Name, obj2.Name });
        }

        /// <summary>
        /// An object whose Name equals strValueIfUseParent is shown by its parent's name instead,
        /// which is useful when a generic value child should be reported under its owning object.
        /// </summary>
        public static void ShowMessageUseParent(string text, IObjectInstance obj, IObjectInstance obj2, string strValueIfUseParent)
        {
            string strObjName = obj.Name;
            string strObj2Name = obj2.Name;

            // The substitution happens only when a parent exists and strValueIfUseParent is
            // non-empty, so passing null or "" always keeps the objects' own names.
            if (obj.Parent != null && strObjName == strValueIfUseParent)
                if (strValueIfUseParent != null)
                    if (strValueIfUseParent.Length > 0)
                        strObjName = obj.Parent.Name;

            if (obj2.Parent != null && strObj2Name == strValueIfUseParent)
                if (strValueIfUseParent != null)
                    if (strValueIfUseParent.Length > 0)
                        strObj2Name = obj2.Parent.Name;

            CommonValidation.ShowMessage(text, new object[] { strObjName, strObj2Name });
        }



        /// <summary>
        /// Null becomes an empty string through Convert.ToString and fails to parse, so it gives
        /// false. NumberStyles.Any with invariant culture accepts signs, decimals, exponents,
        /// thousands separators, parentheses and a currency symbol, so "1,234.5e2" counts as
        /// numeric.
        /// </summary>
        public static bool IsNumeric(object Expression)
        {
            double item;
            return Double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any,
                                   System.Globalization.NumberFormatInfo.InvariantInfo, out item);
        }

        /// <summary>
        /// NumberStyles.Integer allows only surrounding white space and a leading sign, so "-42"
        /// passes and "4.0" fails; the value is parsed as a double, so digit strings beyond the
        /// Int32 range still pass.
        /// </summary>
        public static bool IsInteger(object expression)
        {
            double item;
            return Double.TryParse(Convert.ToString(expression), System.Globalization.NumberStyles.Integer,
                                   System.Globalization.NumberFormatInfo.InvariantInfo, out item);
        }

        #region バージョン操作

        /// <summary>
        /// 文字列をバージョンに変換する。フィールド数（"x.x.x" の .）は判定しない。
        /// </summary>
        /// <param name="version">バージョン情報を格納したテキスト</param>
        /// <returns>変換後のバージョン。変換できない場合は 0.0 を返す。</returns>
        public static Version VersionTryParse(string version)
        {
            // Any parse failure, including null, a single component such as "3", or a non-numeric
            // part, is swallowed and reported as version 0.0.
            try
            {
                return new Version(version);
            }
            catch (Exception)
            {
            }
            return new Version();
        }

        /// <summary>
        /// 文字列を指定したフィールド数のバージョンに変換する。
        /// </summary>
        /// <param name="version">バージョン情報を格納したテキスト</param>
        /// <param name="fieldCount">バージョンのフィールド数</param>
        /// <returns>変換後のバージョン。変換できない場合は 0.0 を返す。</returns>
        public static Version VersionTryParse(string version, int fieldCount)
        {
            try
            {
                Version vTemp = new Version(version);
                return new Version(vTemp.ToString(fieldCount));
            }
            catch (Exception)
            {
            }
            return new Version();
        }

        /// <summary>
        /// バージョンの文字列からフィールド数を取得する。
        /// </summary>
        /// <param name="version">バージョン文字列</param>
        /// <returns>フィールド数</returns>
        public static int GetFieldCount(string version)
        {
            // Unlike the parse helpers, null or empty input throws instead of returning a default.
            if (string.IsNullOrEmpty(version)) throw new ArgumentNullException();
            int nFieldCount = 1;
            int nPointPosi = -1;
            do
            {
                // Each pass searches from just after the previous dot, so the count is the number
                // of dots plus one; "1.2.3" gives 3, and a string with no dot gives 1.
                nPointPosi = version.IndexOf(".", nPointPosi+1);
                if (nPointPosi < 0) break;
                nFieldCount ++;
            }
            while (nPointPosi >= 0);

            return nFieldCount;
            
        }
        
        #endregion バージョン操作
    }

}
