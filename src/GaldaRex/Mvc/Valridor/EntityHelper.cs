/*
 * Reads and writes values, types and validation attributes of MVC view models through reflection,
 * using dotted member paths with optional indexes such as "Order.Lines[2].Name". GetProperty walks
 * the runtime objects of a path, while GetMemberInfoFromExpression walks the declared types; most
 * of the value, type and attribute getters delegate to one of these two. The HtmlHelper and
 * AjaxHelper overloads only pass on ViewData.Model. Primary keys come from DataServiceKeyAttribute
 * or from a "<TypeName>_id" property, and they drive IndexOf. Sort and the OrderBy family order
 * objects in memory and IQueryable sources by property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Services.Common;
using System.Linq;
using System.Web.Mvc;
using System.Linq.Expressions;
using System.Reflection;

namespace GaldaRex.Mvc.Valridor
{
    /// <summary>
    /// Helper Static Class to set and/or get Attributes, Values and Types from Entity/Property expressions. Can be used fi add global data and
    /// functionality to Views.<br/><br/>
    /// Use directive (or include the class-file within the appropriate project) to access it:<br/>
    /// <c>using GaldaRex.Mvc.Valridor;</c>
    /// <example>
    /// <code>
    /// Type myFieldType = EntityHelper.GetPropertyTypeFromExpression(html, "Entity.ChildEntity.ChildFieldName");
    /// </code>
    /// </example>
    /// </summary>
    public static class EntityHelper
    {
        #region Entity Data
        /// <summary>
        /// Returns the key name only when the type has a DataServiceKeyAttribute with exactly one
        /// key name; otherwise it returns an empty string.
        /// </summary>
        public static string GetPrimaryKeyPropertyName(Type t)
        {
            object attribute = Attribute.GetCustomAttribute(t, typeof(DataServiceKeyAttribute));
            DataServiceKeyAttribute key = attribute as DataServiceKeyAttribute;
            string result;
            if (key != null && key.KeyNames != null && key.KeyNames.Count<string>() == 1)
            {
                string keyName = key.KeyNames[0];
                // A single name that contains a comma is treated as a list of several keys and
                // rejected. This exception is thrown before the try block in
                // GetPrimaryKeyValueAsInt, so it reaches that method's caller.
                if (keyName.Contains<char>(','))
                {
                    throw new ApplicationException("Multiple primary keys found");
                }
                result = keyName;
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 for a null item, for a type with no usable key property, and for any value
        /// that cannot be read as an int. Callers therefore cannot tell a real key of 0 from "no
        /// key".
        /// </summary>
        public static int GetPrimaryKeyValueAsInt(object item)
        {
            int id = 0;
            if (item != null)
            {
                PropertyInfo info;
                string pkName = EntityHelper.GetPrimaryKeyPropertyName(item.GetType());
                if (!string.IsNullOrEmpty(pkName))
                {
                    info = item.GetType().GetProperty(pkName);
                }
                else
                {
                    // Without a key attribute, the fallback is a public instance property named
                    // after the runtime type plus "_id", matched without regard to case. For a
                    // type Order, this finds "Order_id" or "ORDER_ID".
                    info = item.GetType().GetProperty(item.GetType().Name + "_id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                }
                if (info != null)
                {
                    try
                    {
                        //try direct numeric cast
                        Int32.TryParse(info.GetValue(item, null).ToString(), out id);
                        // When parsing the text gives 0, the value is converted to the underlying
                        // type of its enum. For a value that is not an enum, or for a null value,
                        // the call throws, the empty catch runs, and the result stays 0.
                        if (id == 0)
                        {
                            id = (int)Convert.ChangeType(info.GetValue(item, null), Enum.GetUnderlyingType(info.GetValue(item, null).GetType()));
                        }
                    }
                    catch { }
                }
            }
            return id;
        }

        /// <summary>
        /// Looks up the item by its primary key value rather than by reference, so a different
        /// instance with the same key counts as found.
        /// </summary>
        public static int IndexOf<T>(List<T> array, T item)
        {
            int itemId = GetPrimaryKeyValueAsInt(item);
            return IndexOf(array, itemId);
        }

        public static int IndexOf<T>(List<T> array, int itemId)
        {
            // Scans from the end, so with duplicate keys the last match is returned; -1 when
            // nothing matches. An element without a key yields 0 and so matches an itemId of 0.
            int i = array.Count - 1;
            while (i >= 0 && GetPrimaryKeyValueAsInt(array[i]) != itemId)
                --i;
            return i;
        }
        #endregion

        /// <summary>
        /// Walks a dotted path with optional indexes, e.g. "Order.Lines[2].Name". Any failure
        /// inside the walk, such as an unknown member or an index out of range, returns null.
        /// </summary>
        public static object GetProperty(object o, string name)
        {
            object value = o;
            // This check sits outside the try, so a null object or an empty path throws instead of
            // returning null.
            if (String.IsNullOrEmpty(name) || value == null)
                throw new ArgumentNullException();
            try
            {
                foreach (string namePart in name.Split('.'))
                {
                    // A null reached partway along the path stops the walk, and that null is
                    // returned.
                    if (value == null)
                    {
                        break;
                    }
                    Type t = value.GetType();
                    // Splitting "Lines[2]" gives {"Lines", "2", ""}, and "Grid[1][2]" gives
                    // {"Grid", "1", "", "2", ""}, so index values sit at the odd positions.
                    string[] namePartArray = namePart.Split('[', ']');
                    /*
                    * 0 = Name of PropertyInfo/FieldInfo
                    * 1 = Array indexing (i.e."0") (optional)
                    * 2 = next FieldName ".abc" (optional)
                    * 3 = next Array Indexing "1" (optional)
                    */
                    PropertyInfo property = t.GetProperty(namePartArray[0]);
                    FieldInfo field = t.GetField(namePartArray[0]);
                    if (property != null)
                    {
                        value = property.GetValue(value, null);
                    }
                    else if (field != null)
                    {
                        value = field.GetValue(value);
                    }
                    else
                    {
                        throw new ApplicationException("Property or Field not found: \"" + namePartArray[0] + "\"");
                    }
                    // For "Grid[1][2]" the loop indexes with "1" and then with "3"'s neighbour "2"
                    // (positions 1 and 3), moving two steps each time. It stops once nextPart
                    // reaches the array length.
                    int nextPart = 1;
                    while (namePartArray.Length > nextPart)
                    {
                        // Any collection can be indexed, also a list or an array of value types.
                        if (value is IEnumerable)
                        {
                            // Each index step copies the whole sequence into an array before
                            // indexing. A non-numeric index or one out of range throws, and the
                            // outer catch turns that into null.
                            value = ((IEnumerable)value).Cast<object>().ToArray()[Int32.Parse(namePartArray[nextPart])];
                            nextPart += 2;
                        }
                        else
                        {
                            throw new ApplicationException("invalid indexing in collection");
                        }
                    }
                }
            }
            catch
            {
                // Every failure inside the walk, including the ApplicationExceptions thrown above,
                // ends here, so callers get null rather than an exception.
                value = null;
            }
            return value;
        }

        #region Name- and Type-Getters

        public static string GetFieldNameFromExpression<TModel, TValue>(Expression<Func<TModel, TValue>> expression)
        {
            // ExpressionHelper turns m => m.Order.Customer.Name into "Order.Customer.Name", and
            // the overload below keeps only "Name".
            return GetFieldNameFromExpression(ExpressionHelper.GetExpressionText(expression));
        }

        public static string GetFieldNameFromExpression(string expression)
        {
            // Only dots split the path, so an index stays attached: "Order.Lines[2]" gives
            // "Lines[2]".
            return expression.Split('.').Last();
        }

        public static Type GetContainerTypeFromExpression<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> expression)
        {
            string fullName = ExpressionHelper.GetExpressionText(expression);
            return GetContainerTypeFromExpression(model, fullName);
        }

        public static Type GetContainerTypeFromExpression<TModel>(this TModel model, string name)
        {
            // "Order.Customer.Name" gives the container path "Order.Customer". A name without a
            // dot gives null, which GetMemberInfoFromExpression treats as an empty path, so the
            // model's own type is returned.
            string containerName = name.Contains('.') ? name.Substring(0, name.LastIndexOf('.')) : null;
            return GetPropertyTypeFromExpression(model, containerName);
        }

        /// <summary>
        /// Returns an empty string when the path cannot be read or the value is null. Otherwise the
        /// value is formatted according to the DataTypeAttribute found on the member.
        /// </summary>
        public static string GetFormattedPropertyStringValue(object o, string name)
        {
            string result = string.Empty;
            object obj = GetProperty(o, name);
            if (obj != null)
            {
                // The attribute lookup walks declared types while GetProperty walks runtime
                // values, so the same path is resolved twice in two different ways.
                DataTypeAttribute attribute = GetDataTypeAttributeFromExpression(o, name);
                if (attribute != null)
                {
                    switch (attribute.DataType)
                    {
                        case DataType.DateTime:
                            // DateTime is shown as the short date and the short time of the
                            // current culture, joined by a space. The value must be a boxed
                            // DateTime, or the cast throws.
                            result = string.Format("{0} {1}", ((DateTime)obj).ToShortDateString(), ((DateTime)obj).ToShortTimeString());
                            break;
                        case DataType.Date:
                        case DataType.Time:
                            // The format string comes from GetDataTypeAttributeFromExpression,
                            // which sets the current culture's short date or short time pattern on
                            // Date and Time attributes.
                            result = ((DateTime)obj).ToString(attribute.DisplayFormat.DataFormatString);
                            break;
                        case DataType.Duration:
                        case DataType.EmailAddress:
                        case DataType.Html:
                        case DataType.ImageUrl:
                        case DataType.MultilineText:
                        case DataType.Password:
                        case DataType.PhoneNumber:
                        case DataType.Text:
                        case DataType.Upload:
                        case DataType.Url:
                        default:
                            result = obj.ToString();
                            break;
                        case DataType.Currency:
                        case DataType.CreditCard:
                        case DataType.Custom:
                            result = obj.ToString();
                            break;
                        case DataType.PostalCode:
                            result = obj.ToString();
                            break;
                    }
                }
                else
                {
                    result = obj.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Follows public properties only, with no index or field support, and throws
        /// ArgumentException on the first unknown segment. "Customer.Name" on Order yields the type
        /// of Customer.Name.
        /// </summary>
        public static Type GetPropertyType(Type t, string name)
        {
            string[] nameArray = name.Split('.');
            foreach (string namePart in nameArray)
            {
                PropertyInfo property = t.GetProperty(namePart);
                if (property == null)
                {
                    throw new ArgumentException("Unable to parse name '" + name + "' for object of type " + t.ToString());
                }
                t = property.PropertyType;
            }
            return t;
        }
        #endregion


        #region Sorting

        /// <summary>
        /// Returns a sorted copy and leaves the input untouched. The expression, when given, picks
        /// the value to compare in each element through GetPropertyValueFromExpression.
        /// </summary>
        public static W[] Sort<W>(IEnumerable<W> unorderedObjects, string expression = null)
        {
            List<W> list = new List<W>();
            list.AddRange(unorderedObjects);
            list.Sort((x, y) =>
            {
                //no data
                if (x == null && y == null) return 0;
                // Null elements go to the end of the result.
                if (x == null) return 1;
                if (y == null) return -1;

                object a, b;
                a = x;
                b = y;

                //navigate x/y if valid
                if (!String.IsNullOrEmpty(expression))
                {
                    a = GetPropertyValueFromExpression<object>(x, expression);
                    b = GetPropertyValueFromExpression<object>(y, expression);
                }

                //navigation error or no data
                if (a == null && b == null) return 0;
                // An element whose path cannot be read yields null, and it also sorts after the
                // others.
                if (a == null) return 1;
                if (b == null) return -1;

                int result = 0;

                // The keys are compared in order: DisplayOrderComputed, then Name, then
                // Description, then FullName_t, and each later key is used only while the earlier
                // ones tie. Each property is looked up on a's runtime type only.
                PropertyInfo compareProperty = a.GetType().GetProperty("DisplayOrderComputed");
                if (compareProperty != null)
                {
                    // DisplayOrderComputed is unboxed as int, so it must be declared as int.
                    result = ((int)compareProperty.GetValue(a, null)).CompareTo((int)compareProperty.GetValue(b, null));
                }

                if (result == 0)
                {
                    compareProperty = a.GetType().GetProperty("Name");
                    if (compareProperty != null)
                    {
                        // A null Name compares as an empty text.
                        result = Convert.ToString(compareProperty.GetValue(a, null)).CompareTo(Convert.ToString(compareProperty.GetValue(b, null)));
                    }
                }

                if (result == 0)
                {
                    compareProperty = a.GetType().GetProperty("Description");
                    if (compareProperty != null)
                    {
                        result = Convert.ToString(compareProperty.GetValue(a, null)).CompareTo(Convert.ToString(compareProperty.GetValue(b, null)));
                    }
                }

                if (result == 0)
                {
                    compareProperty = a.GetType().GetProperty("FullName_t");
                    if (compareProperty != null)
                    {
                        result = Convert.ToString(compareProperty.GetValue(a, null)).CompareTo(Convert.ToString(compareProperty.GetValue(b, null)));
                    }
                }

                // List.Sort is not stable, so elements that tie on every key may change their
                // relative order.
                return result;
            });

            return list.ToArray();
        }
        #endregion

        #region GetValue, GetType and GetAttributes from Expressions

        /// <summary>
        /// Compiles the expression on every call and runs it against the view's model. Any
        /// exception is rethrown as ApplicationException that carries the expression text and the
        /// original message.
        /// </summary>
        public static TType GetPropertyValueFromExpression<TModel, TType>(this HtmlHelper<TModel> html, Expression<Func<TModel, TType>> expression)
        {
            TType v = default(TType);
            try
            {
                v = expression.Compile().Invoke(html.ViewData.Model);
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error parsing expression: \"" + expression + "\": " + e.Message);
            }
            return v;
        }

        public static U GetPropertyValueFromExpression<U>(HtmlHelper html, string expression)
        {
            return GetPropertyValueFromExpression<U>(html.ViewData.Model, expression);
        }

        public static U GetPropertyValueFromExpression<U>(AjaxHelper ajax, string expression)
        {
            return GetPropertyValueFromExpression<U>(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// Returns default(U) when the path cannot be read or ends in null.
        /// </summary>
        public static U GetPropertyValueFromExpression<U>(object model, string expression)
        {
            object value = GetProperty(model, expression);
            if (value != null)
            {
                // An unboxing cast needs the exact boxed type: a boxed int read as long throws
                // InvalidCastException here, and nothing in this method catches it.
                return (U)value;
            }
            return default(U);
        }

        public static Type GetPropertyTypeFromExpression(HtmlHelper html, string expression)
        {
            return GetPropertyTypeFromExpression(html.ViewData.Model, expression);
        }

        public static Type GetPropertyTypeFromExpression(AjaxHelper ajax, string expression)
        {
            return GetPropertyTypeFromExpression(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// Errors from GetMemberInfoFromExpression, which rethrows them as ApplicationException,
        /// are swallowed here, so any failure gives null.
        /// </summary>
        private static Type GetPropertyTypeFromExpression(object model, string expression)
        {
            Type t = null;
            try
            {
                MemberInfo info = GetMemberInfoFromExpression(model, expression);
                if (info == null)
                {
                    return null;
                }
                // A path that is empty or ends in an index yields a Type rather than a property or
                // field. The TypeInfo and NestedType cases return that type itself.
                switch (info.MemberType)
                {
                    case MemberTypes.NestedType:
                    case MemberTypes.TypeInfo:
                        t = (Type)info;
                        break;
                    case MemberTypes.Property:
                        t = ((PropertyInfo)info).PropertyType;
                        break;
                    case MemberTypes.Field:
                        t = ((FieldInfo)info).FieldType;
                        break;
                }
            }
            catch
            {
                //not found or other error
            }
            return t;
        }

        public static T GetValidationAttributeFromExpression<T>(HtmlHelper html, string expression) where T : ValidationAttribute
        {
            return GetValidationAttributeFromExpression<T>(html.ViewData.Model, expression);
        }

        public static T GetValidationAttributeFromExpression<T>(AjaxHelper ajax, string expression) where T : ValidationAttribute
        {
            return GetValidationAttributeFromExpression<T>(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// Returns the first attribute whose type is exactly T; subclasses of T are not matched.
        /// When the member has none, the model may provide extra attributes through a public
        /// FindValidationAttributes(Type, string) method.
        /// </summary>
        public static T GetValidationAttributeFromExpression<T>(object model, string expression) where T : ValidationAttribute
        {
            T attribute = null;
            try
            {
                MemberInfo info = GetMemberInfoFromExpression(model, expression);
                if (info == null)
                {
                    return default(T);
                }

                foreach (Attribute attr in info.GetCustomAttributes(true))
                {
                    if (attr.GetType() == typeof(T))
                    {
                        attribute = (T)attr;
                        break;
                    }
                }

                if (attribute == null)
                {
                    // The member name is the last segment with any index removed: "Lines[2].Name"
                    // gives "Name", and "Lines[2]" gives "Lines".
                    string memberName = expression.Split('.').Last().Split('[').First();
                    Type containerType = null;
                    if (expression.Contains('.'))
                    {
                        string containerName = expression.Substring(0, expression.LastIndexOf('.'));
                        if (!string.IsNullOrEmpty(containerName))
                        {
                            // The container type is taken from the runtime object at the container
                            // path, not from the declared type used for the member lookup above.
                            object containerObject = GetProperty(model, containerName);
                            if (containerObject != null)
                                containerType = containerObject.GetType();
                        }

                    }
                    else
                    {
                        containerType = model.GetType();
                    }


                    MethodInfo methodValidationAttribute = model.GetType().GetMethod("FindValidationAttributes");
                    ValidationAttribute[] attributes = null;
                    if (methodValidationAttribute != null)
                    {
                        // The model's FindValidationAttributes is called through reflection with
                        // the container type and member name, and its result must be an
                        // IEnumerable<ValidationAttribute>.
                        attributes = ((IEnumerable<ValidationAttribute>)methodValidationAttribute.Invoke(model, new object[] { containerType, memberName })).ToArray();
                    }
                    attribute = (T)attributes.Where(a => a.GetType() == typeof(T)).FirstOrDefault();
                }
            }
            catch
            {
                //not found or other error
            }
            return attribute;
        }

        /// <summary>
        /// Uses the generic lookup, which matches only the exact RequiredAttribute type. The
        /// AjaxHelper overload uses the private method below, which also accepts subclasses in its
        /// direct attribute check.
        /// </summary>
        public static bool GetRequiredAttributeFromExpression(HtmlHelper html, string expression)
        {
            return GetValidationAttributeFromExpression<RequiredAttribute>(html.ViewData.Model, expression) != null;
        }

        public static bool GetRequiredAttributeFromExpression(AjaxHelper ajax, string expression)
        {
            return GetRequiredAttributeFromExpression(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// Returns false on any failure, because the catch leaves required at its initial value.
        /// </summary>
        private static bool GetRequiredAttributeFromExpression(object model, string expression)
        {
            bool required = false;
            try
            {
                MemberInfo info = GetMemberInfoFromExpression(model, expression);
                if (info == null)
                {
                    return false;
                }
                foreach (object o in info.GetCustomAttributes(true))
                {
                    // The "as" test also matches classes derived from RequiredAttribute.
                    if (o as RequiredAttribute != null)
                    {
                        required = true;
                        break;
                    }
                }

                if (!required)
                {
                    string memberName = expression.Split('.').Last().Split('[').First();
                    string containerName = null;
                    // The container type starts as the model's type and is replaced by the runtime
                    // type of the object at the container path when the expression has a dot.
                    Type containerType = model.GetType();
                    if (expression.LastIndexOf('.') >= 0)
                    {
                        containerName = expression.Substring(0, expression.LastIndexOf('.'));
                    }
                    if (!string.IsNullOrEmpty(containerName))
                    {
                        containerType = GetProperty(model, containerName).GetType();
                    }


                    MethodInfo methodValidationAttribute = model.GetType().GetMethod("FindValidationAttributes");
                    ValidationAttribute[] attr = null;
                    if (methodValidationAttribute != null)
                    {
                        attr = ((IEnumerable<ValidationAttribute>)methodValidationAttribute.Invoke(model, new object[] { containerType, memberName })).ToArray();
                    }
                    // Only attributes whose type is exactly RequiredAttribute count among those
                    // returned by FindValidationAttributes.
                    required = attr.Where(a => a.GetType() == typeof(RequiredAttribute)).Count() > 0;
                }
            }
            catch
            {
                //not found or other error
            }
            return required;
        }

        public static DataTypeAttribute GetDataTypeAttributeFromExpression(HtmlHelper html, string expression)
        {
            return GetDataTypeAttributeFromExpression(html.ViewData.Model, expression);
        }

        public static DataTypeAttribute GetDataTypeAttributeFromExpression(AjaxHelper ajax, string expression)
        {
            return GetDataTypeAttributeFromExpression(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// Returns the first DataTypeAttribute on the member, or null when there is none or the
        /// lookup fails. For Date and Time it writes the current thread culture's pattern into
        /// DisplayFormat.DataFormatString, so the result depends on the culture at call time.
        /// </summary>
        public static DataTypeAttribute GetDataTypeAttributeFromExpression(object model, string expression)
        {
            DataTypeAttribute attribute = null;
            try
            {
                MemberInfo info = GetMemberInfoFromExpression(model, expression);
                if (info == null)
                {
                    return null;
                }
                foreach (object p in info.GetCustomAttributes(true))
                {
                    DataTypeAttribute itm = p as DataTypeAttribute;
                    if (itm != null)
                    {
                        attribute = itm;
                        if (attribute.DataType.Equals(DataType.Time))
                        {
                            // With en-US as the current culture, this sets the format to "h:mm
                            // tt"; the Date branch below sets "M/d/yyyy".
                            attribute.DisplayFormat.DataFormatString = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
                        }
                        if (attribute.DataType.Equals(DataType.Date))
                        {
                            attribute.DisplayFormat.DataFormatString = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
                        }
                        // DateTime formats are only set for GaldaRexDateTimeDataTypeAttribute; a
                        // plain DataTypeAttribute keeps its own format.
                        if (attribute.DataType.Equals(DataType.DateTime) && attribute.GetType().Equals(typeof(GaldaRexDateTimeDataTypeAttribute)))
                        {
                            attribute.DisplayFormat.DataFormatString =
                                System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                                System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
                        }
                        break;
                    }
                }
            }
            catch
            {
                //not found or other error
            }
            return attribute;
        }

        public static RangeAttribute GetRangeAttributeFromExpression(HtmlHelper html, string expression)
        {
            return GetRangeAttributeFromExpression(html.ViewData.Model, expression);
        }

        public static RangeAttribute GetRangeAttributeFromExpression(AjaxHelper ajax, string expression)
        {
            return GetRangeAttributeFromExpression(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// Returns the first RangeAttribute on the member, or null. The "as" test also matches
        /// derived range attributes.
        /// </summary>
        public static RangeAttribute GetRangeAttributeFromExpression(object model, string expression)
        {
            RangeAttribute attribute = null;
            try
            {
                MemberInfo info = GetMemberInfoFromExpression(model, expression);
                if (info == null)
                {
                    return null;
                }
                foreach (object p in info.GetCustomAttributes(true))
                {
                    RangeAttribute itm = p as RangeAttribute;
                    if (itm != null)
                    {
                        attribute = itm;
                        break;
                    }
                }
            }
            catch
            {
                //not found or other error
            }
            return attribute;
        }



        public static MemberInfo GetMemberInfoFromExpression(HtmlHelper html, string expression)
        {
            return GetMemberInfoFromExpression(html.ViewData.Model, expression);
        }

        public static MemberInfo GetMemberInfoFromExpression(AjaxHelper ajax, string expression)
        {
            return GetMemberInfoFromExpression(ajax.ViewData.Model, expression);
        }

        /// <summary>
        /// An empty path returns the type itself. An index step moves the type to the element type
        /// of the first IEnumerable&lt;T&gt; the type implements, so for a string the element type
        /// becomes char; a path that ends in an index returns that element type.
        /// </summary>
        public static MemberInfo GetMemberInfoFromExpression(object model, string expression, Type type = null)
        {
            // Works only on declared types, so the model is used only for its type, and only when
            // no type is passed. An unknown member returns null; any other failure is rethrown as
            // ApplicationException.
            MemberInfo info = null;
            if (expression == null)
            {
                // A null path is treated like an empty one, so the result is the type itself.
                expression = String.Empty;
            }
            try
            {
                if (type == null)
                {
                    type = model.GetType();
                }
                info = type.UnderlyingSystemType;
                if (!string.IsNullOrEmpty(expression))
                {
                    foreach (string namePart in expression.Split('.'))
                    {
                        /*
                         * [0] = Name of PropertyInfo/FieldInfo
                         * [1] = Array indexing (i.e.[0])
                         * [2] = next FieldName
                         * [3] = next Array Indexing
                         */
                        string[] namePartArray = namePart.Split('[', ']');
                        // A property is tried before a field of the same name.
                        info = type.GetProperty(namePartArray[0]);
                        FieldInfo fieldInfo = type.GetField(namePartArray[0]);
                        if (info != null)
                        {
                            type = ((PropertyInfo)info).PropertyType;
                        }
                        else if (fieldInfo != null)
                        {
                            type = fieldInfo.FieldType;
                            info = fieldInfo;
                        }
                        else
                        {
                            return null;
                        }
                        // Each index step changes the type to an element type without reading any
                        // value. For "Lines[2]" with Lines as List<Line>, the type becomes Line
                        // and info becomes that type.
                        for (int i = 1; i < namePartArray.Length; i += 2)
                        {
                            bool haveIndexed = false;
                            //test if property is an array or IEnumerable to get array type
                            foreach (Type t in type.GetInterfaces())
                            {
                                // GetInterfaces gives no guaranteed order, so for a type that
                                // implements IEnumerable<T> for several T, the element type found
                                // here can differ between types.
                                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                                {
                                    type = t.GetGenericArguments()[0];
                                    haveIndexed = true;
                                    break;
                                }
                            }
                            if (!haveIndexed)
                            {
                                throw new ApplicationException("no valid array definition");
                            }
                            info = type;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                info = null;
                // Wrapping keeps the expression text in the message. Callers that catch every
                // exception turn this into a null or false result.
                throw new ApplicationException("Error parsing expression: \"" + expression + "\": " + e.Message);
            }
            return info;
        }
        #endregion

        #region DynamicSorting
        /// <summary>
        /// Orders by a property path given as text, such as "Customer.Name". The path is built into
        /// a lambda and passed to the matching Queryable method.
        /// </summary>
        public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "OrderBy");
        }

        public static IOrderedQueryable<T> OrderByDescending<T>(this IQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "OrderByDescending");
        }

        public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "ThenBy");
        }

        public static IOrderedQueryable<T> ThenByDescending<T>(this IOrderedQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "ThenByDescending");
        }

        private static IOrderedQueryable<T> ApplyOrder<T>(IQueryable<T> source, string property, string methodName)
        {
            string[] props = property.Split('.');
            // The element type is the first generic argument of the source's runtime type, not T.
            // For an EnumerableQuery<Order> it is Order.
            Type type = source.GetType().GetGenericArguments()[0];
            Type parameterType = type;
            ParameterExpression arg = Expression.Parameter(type, "x");
            Expression expr = arg;
            foreach (string prop in props)
            {
                // An unknown property name leaves pi null, and Expression.Property then throws.
                PropertyInfo pi = parameterType.GetProperty(prop);
                expr = Expression.Property(expr, pi);
                parameterType = pi.PropertyType;
            }
            // The lambda's return type is the type of the last property, which is why the generic
            // method is built with two type arguments.
            Type delegateType = typeof(Func<,>).MakeGenericType(type, parameterType);
            LambdaExpression lambda = Expression.Lambda(delegateType, expr, arg);

            // The filter keeps the overload of each Queryable ordering method that takes only a
            // source and a key selector, leaving out the overload that also takes a comparer.
            object result = typeof(Queryable).GetMethods().Single(
                method => {
                    return method.Name == methodName
                            && method.IsGenericMethodDefinition
                            && method.GetGenericArguments().Length == 2
                            && method.GetParameters().Length == 2;
                }).MakeGenericMethod(type, parameterType).Invoke(null, new object[] { source, lambda });

            return (IOrderedQueryable<T>)result;
        }
        #endregion

        /// <summary>
        /// Turns a path into a string that can be used as an element id: "Lines[2].Name" becomes
        /// "Lines_2__Name".
        /// </summary>
        public static string GetExpressionAsIDString(string expression)
        {
            return expression
                .Replace('.', '_')
                .Replace('[', '_')
                .Replace(']', '_')
                ;
        }
    }
}
