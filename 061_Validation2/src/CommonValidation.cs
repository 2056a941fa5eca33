using System;
using System.Windows.Forms;
using EDUIRes;
using PanelDefinition2;

namespace Validation2
{
    /// <summary>
    /// Общи функции за валидация.
    /// </summary>
    internal static class CommonValidation
    {
        /// <summary>
        /// Метод за получавне индекса на id то.
        /// </summary>
        /// <param name="id">id, от което ще вземавме индекса.</param>
        /// <returns></returns>
        public static int FindIndex(string id)
        {
            // Returns the number between the first "(" and the first ")" after it, for example
            // "zone(12).name" gives 12. Returns -1 when there is no "(" or when the ")" comes
            // before it.
            int indOfBra = id.IndexOf("(");

            if (indOfBra >= 0)
            {
                int indOfKet = id.IndexOf(")");

                // An empty or non-numeric text between the brackets, as in "zone()", is passed to
                // Convert.ToInt32 and throws instead of returning -1.
                if (indOfKet > indOfBra)
                    return Convert.ToInt32(id.Substring(indOfBra + 1, indOfKet - indOfBra - 1));
            }

            return -1;
        }

        /// <summary>
        /// Проверка за стойностите на две string - обекта.
        /// </summary>
        /// <param name="obj">Първият обект.</param>
        /// <param name="obj2">Вторият обект.</param>
        /// <returns>1. Върща false в случай, че някой от обектите е null.
        /// 2. Върща true в случай, че има стойности на двата обекта, стойностите им не са null или empty и те са равни.
        /// 3. Върща false в случай, че някя от стойностите им е null или empty.</returns>
        public static bool StringValuesEqual(CObjectInstance obj, CObjectInstance obj2)
        {
            if ((obj != null) && (obj2 != null)) 
            {
                // Only obj's value is tested for empty, so two empty strings never count as equal.
                // A non-empty value is never equal to an empty one either.
                if ((obj.Value != null) && (obj2.Value != null) 
                    && (!string.IsNullOrEmpty(Convert.ToString(obj.Value)))
                    && (Convert.ToString(obj.Value) == Convert.ToString(obj2.Value)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Проверка за стойностите на две string - обекта.
        /// </summary>
        /// <param name="obj">Първият обект.</param>
        /// <param name="obj2">Вторият обект.</param>
        /// <param name="ignorecase">если ignorecase установлено в true, 
        /// то при проверки игнорира се разликата между буквите от различните регистри</param>
        /// <returns>1. Върща false в случай, че някой от обектите е null.
        /// 2. Върща true в случай, че има стойности на двата обекта, стойностите им не са null или empty и те са равни.
        /// 3. Върща false в случай, че някя от стойностите им е null или empty.</returns>
        public static bool StringValuesEqual(CObjectInstance obj, CObjectInstance obj2, bool ignorecase)
        {
            if ((obj != null) && (obj2 != null))
            {
                if (ignorecase)
                {
                    // ToLower uses the current culture, so the case-insensitive match can differ
                    // between machines with different regional settings.
                    if ((obj.Value != null) && (obj2.Value != null)
                    && (!string.IsNullOrEmpty(Convert.ToString(obj.Value)))
                    && (Convert.ToString(obj.Value).ToLower() == Convert.ToString(obj2.Value).ToLower()))
                        return true;
                }
                else
                {
                    if ((obj.Value != null) && (obj2.Value != null)
                       && (!string.IsNullOrEmpty(Convert.ToString(obj.Value)))
                       && (Convert.ToString(obj.Value) == Convert.ToString(obj2.Value)))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Проверка дали включени са и двата boolean обекта.
        /// </summary>
        /// <param name="obj">Първият обект.</param>
        /// <param name="obj2">Вторият обект.</param>
        /// <returns>1. Върща false, в случай, че някой от обектите е null.
        /// 2. Върща false в случай, че стойностите на някой от обектите е null.
        /// 3. Върща false в случай, че стойностите не са bool.
        /// 4. Върща true в случай, че двата обекта са включени(true).</returns>
        public static bool BoolValuesTrue(CObjectInstance obj, CObjectInstance obj2)
        {
            if ((obj != null) && (obj2 != null))
            {
                // Values that are not boxed bool, such as the strings "True" and "true", give
                // false here, even when they would convert to true.
                if ((obj.Value is bool) && (obj2.Value is bool))
                {
                    if ((Convert.ToBoolean(obj.Value)) && (Convert.ToBoolean(obj2.Value)))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Сравнение на стойностите на обектите според техния тип.
        /// </summary>
        /// <param name="obj">Първият обект.</param>
        /// <param name="obj2">Вторият обект.</param>
        /// <returns></returns>
        public static bool ObjectValuesEqual(CObjectInstance obj, CObjectInstance obj2)
        {
            if ((obj != null) && (obj2 != null))
            {
                //1. Ако са bool:
                if (obj.Value is bool && obj2.Value is bool)
                    return BoolValuesTrue(obj, obj2);
              
                //2. Ако са DateTime:
                if (obj.Value is DateTime && obj2.Value  is DateTime)
                    return ((DateTime)obj.Value == (DateTime)obj2.Value);
                //3. Във всchky останали случаи правим сравнение на string:
                return StringValuesEqual(obj, obj2);
            }
            return false;
        }

        /// <summary>
        ///   Сравняване на стойности, които са обекти
        /// </summary>
        /// <param name="val">Първият обект.</param>
        /// <param name="val2">Вторият обект.</param>
        /// <returns></returns>
        public static bool ObjectValuesEqual(object val, object val2)
        {
            if (val != null && val2 != null)
            {
                //1. Ако са bool:
                if (val is bool && val2 is bool)
                    return Convert.ToBoolean(val) == Convert.ToBoolean(val2);

                //2. Ако са DateTime:
                if (val is DateTime && val2 is DateTime)
                    return (DateTime)val == (DateTime)val2;
                //3. Във всchky останали случаи правим сравнение на string:
                return Convert.ToString(val) == Convert.ToString(val2);
            }
            return false;
        }


        /// <summary>
        /// Връща намереният равен обект (равен в смисъл на СТРИНГовата им стойност)
        /// намерен в dynamic масив.
        /// </summary>
        /// <param name="obj">обекта с който се сравнява</param>
        /// <param name="strArrayObjectName">Строки, без каквато и и да е наставка -
        /// имена за обектите в масива</param>
        /// <param name="strArrayObjectNameWithValueName">Име на обекта, което съдържа ()</param>
        /// <param name="panel">панела</param>
        /// <returns>Ако е намерен такъв обект, иначе - null</returns>
        public static CObjectInstance FindEqualObjectInstance(CObjectInstance obj, string strArrayObjectName, string strArrayObjectNameWithValueName, CDeviceInstance panel, bool ignoreCase)
        {
            CObjectInstance FindedObject = null;
            int ObjectsCount = 0;

            // The bare array name must resolve to an array object. Otherwise no element is
            // searched and the result is null.
            FindedObject = panel[strArrayObjectName];
            if (FindedObject != null)
            {
                if (FindedObject.IsArray)
                {
                    ObjectsCount = FindedObject.ObjectCount;
                    for (int i = 0; i < ObjectsCount; i++)
                    {
                        // The "()" placeholder is filled with each index in turn, so "zone().name"
                        // becomes "zone(0).name", "zone(1).name" and so on.
                        string ObjectName = strArrayObjectNameWithValueName.Replace("()", "(" + i.ToString() + ")");
                        FindedObject = panel[ObjectName];
                        // Skips obj itself, found by its FullObjectID, so a value is never
                        // reported as a duplicate of itself.
                        if ((obj != null) && (FindedObject != null) && (obj.FullObjectID != FindedObject.FullObjectID))
                        {
                            if (StringValuesEqual(obj, FindedObject, ignoreCase))
                                return FindedObject;
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Покзва съобщение за грешка.
        /// </summary>
        /// <param name="text">Текста, който ще покажем.</param>
        public static void ShowErrorMessage(string text)
        {
            // Form.ActiveForm is null when no form of this application has focus. The box then
            // shows without an owner.
            MessageBox.Show(Form.ActiveForm, text,
                ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }
    }
}
