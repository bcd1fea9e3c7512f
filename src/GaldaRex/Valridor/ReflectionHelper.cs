using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace GaldaRex.Valridor
{
    /// <summary>
    /// Helpers that read property metadata, names, paths and values from lambda expressions such as
    /// x =&gt; x.Naam, and set values through them.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Get the attribute value using a lambda expression.
        /// Usage: var r = Valridor.ReflectionHelper.GetCustomAttribute<StringLengthAttribute, Klantkaart, string>(null, x => x.Naam);
        /// </summary>
        public static TAttribute GetCustomAttribute<TAttribute, TSource, TProperty>(TSource source, Expression<Func<TSource, TProperty>> propertyLambda)
        {
            PropertyInfo pi = propertyLambda.GetPropertyInfo();
            return GetCustomAttribute<TAttribute>(pi);
        }

        /// <summary>
        /// Get the attribute value of a property using the PropertyInfo object.
        /// </summary>
        public static TAttribute GetCustomAttribute<TAttribute>(PropertyInfo pi)
        {
            var attrs = pi.GetCustomAttributes(true);
            // Matches the exact attribute type only, so an attribute that derives from TAttribute
            // is not found. Returns null (or the default value) when the property has no such
            // attribute.
            return (TAttribute)attrs.FirstOrDefault(x => x.GetType() == typeof(TAttribute));
        }

        /// <summary>
        /// (1) Indirect: gets the value of a property of src when only the name (string) of the property is  known.
        /// (2) Throws an exception if the property does not exist.
        /// </summary>
        public static object GetPropValue(this object src, string name)
        {
            // Throws NullReferenceException when src is null or when no public instance property
            // with this exact name exists.
            return src.GetType().GetProperty(name).GetValue(src, null);
        }

        /// <summary>
        /// (1) Using Lambda expressions: gets the property value
        /// Example: DateTime dt = (DateTime)item.GetPropertyValue(x => x.DateCreated);
        /// </summary>
        public static object GetPropertyValue<T>(this T @this, Expression<Func<T, object>> expression)
        {
            // The lambda returns object, so a value-type property arrives wrapped in a Convert
            // node; GetPropertyInfo unwraps it before reading.
            return GetPropertyInfo<T, object>(expression).GetValue(@this);
        }

        /// <summary>
        /// (2) Using Lambda expressions: gets the name of the property.
        /// Usage: GetPropertyInfo((ModelDogrul u) => u.UserName)
        /// or with all parameters: GetPropertyInfo<ModelDogrul, string>((ModelDogrul u) => u.UserName, false)
        /// Throws an exception if it is not a Property, but a field or function
        /// Use checkReflectedType only if you want to compare specific to type.
        /// </summary>
        public static PropertyInfo GetPropertyInfo<TSource, TProperty>(
                this Expression<Func<TSource, TProperty>> @this
                , bool checkReflectedType = false)
        {
            Type sourceType = typeof(TSource);

            // A boxing or cast conversion wraps the member access in a UnaryExpression, so the
            // operand is tried first and the plain body second.
            MemberExpression memberExp = (@this.Body as UnaryExpression)?.Operand as MemberExpression
                ?? @this.Body as MemberExpression;

            // Any body that is not a member access ends up here, so constants and other
            // expressions also get this "method" message.
            if (memberExp == null)
            {
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a method, not a property.",
                    @this.ToString()), "this");
            }

            PropertyInfo pi = memberExp.Member as PropertyInfo;

            // A field access is also a MemberExpression, so the member kind has to be checked
            // separately.
            if (pi == null)
            {
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a field, not a property.",
                    @this.ToString()), "this");
            }

            // ReflectedType follows the type the member was read through. A property reached
            // through another object, as in x => x.A.B, fails this check.
            if (checkReflectedType && sourceType != pi.ReflectedType && !sourceType.IsSubclassOf(pi.ReflectedType))
            {
                throw new ArgumentException(string.Format(
                    "Expresion '{0}' refers to a property that is not from type {1}.",
                    @this.ToString(), sourceType), "this");
            }

            return pi;
        }

        /// <summary>
        /// Returns the MethodInfo from an expression like i => i.myfunction.
        /// Must point to a function but does not throw an exception if it is a Property.
        /// </summary>
        public static MethodInfo GetMethodInfo<TSource, TProperty>(this Expression<Func<TSource, TProperty>> @this)
        {
            // Like GetPropertyInfo, a Convert wrapper around the call is skipped when the result
            // is boxed to object.
            MethodCallExpression methodCallExpression = (@this.Body as UnaryExpression)?.Operand as MethodCallExpression
                ?? @this.Body as MethodCallExpression;

            if (methodCallExpression == null)
            {
                throw new InvalidOperationException("The expression does not refer to a method.");
            }

            return methodCallExpression.Method;
        }

        /// <summary>
        /// (7) Using Lambda expressions: gets the name of the property.
        /// Example: GetFieldName(TKlant, s => s.Trefwoord)
        /// returns Trefwoord
        /// Throws an exception if it is not a MemberExpression, form example 
        ///  a method. Use GetPropertyInfo<>(x) instead.
        /// </summary>
        public static string GetFieldName<TSource, TProperty>(
                this Expression<Func<TSource, TProperty>> @this
                , bool checkReflectedType = false)
        {
            // A direct member access is checked first; the unary branch only handles casts and
            // boxing. The checkReflectedType parameter is never read here.
            MemberExpression m = @this.Body as MemberExpression;
            if (m != null) return m.Member.Name;

            UnaryExpression u = @this.Body as UnaryExpression;
            if (u != null) m = u.Operand as MemberExpression;

            if (m == null)
            {
                throw new ArgumentException("Expression is not a MemberExpression", "this");
            }

            return m.Member.Name;
        }

        /// <summary>
        /// (7) Using Lambda expressions: gets the name of the property.
        /// Example: GetPath(x.TBankMutatie.TBankRekening.IbanAfkorting);
        /// returns TBankMutatie.TBankRekening.IbanAfkorting
        /// Throws an exception if it is not a MemberExpression, form example 
        ///  a method. Use GetPropertyInfo<>(x) instead.
        /// </summary>
        public static string GetPath<T>(this Expression<Func<T, object>> @this)
        {
            var stack = new Stack<string>();
            MemberExpression m;

            // With a value-type end property, the object-returning lambda puts a Convert node at
            // the root, and the member chain sits under it.
            if (@this.Body.NodeType == ExpressionType.Convert || @this.Body.NodeType == ExpressionType.ConvertChecked)
            {
                m = (@this.Body as UnaryExpression)?.Operand as MemberExpression;
            }
            else
            {
                m = @this.Body as MemberExpression;
            }

            // Walks from the last member back to the parameter, so pushing onto a stack turns the
            // names back into source order. x => x.A.B gives "A.B". A method call anywhere in the
            // chain cuts the path off at that point.
            while (m != null)
            {
                stack.Push(m.Member.Name);
                m = m.Expression as MemberExpression;
            }

            return stack.JoinString(".");
        }

        /// <summary>
        /// (9) Using Lambda expressions: sets the property of the target
        /// Usage: (ModelDogrulCijfer).SetPropertyValue(u => u.DateCreated, DateTime.Now);
        /// </summary>
        public static void SetPropertyValue<T, TValue>(this T target, Expression<Func<T, TValue>> memberLamda, TValue value)
        {
            MemberExpression memberSelectorExpression;

            // A cast in the lambda body is stripped so that the member underneath can be found.
            if (memberLamda.Body is UnaryExpression body)
            {
                memberSelectorExpression = body.Operand as MemberExpression;
            }
            else
            {
                memberSelectorExpression = memberLamda.Body as MemberExpression;
            }

            if (memberSelectorExpression == null)
            {
                throw new InvalidOperationException("The expression must be a MemberExpression.");
            }

            var property = memberSelectorExpression.Member as PropertyInfo;
            // When the member is a field, nothing is set and no exception is thrown.
            property?.SetValue(target, value, null);
        }

        /// <summary>
        /// Gets a string for viewing in MessageBox for debugging purposes.
        /// Her example for this Expression only.
        ///      (ModelDogrulCategorie categorie, int index) => categorie.Categorie.DateCreated
        /// Returns: 
        ///      categorie(ModelDogrulCategorie).Categorie(TDogrulCategorie).DateCreated(DateTime).
        /// </summary>
        public static string ToReadableString<TFirst, TSecond>(this Expression<Func<TFirst, TSecond>> @this)
        {
            var returnString = new StringBuilder();

            foreach (ParameterExpression item in @this.Parameters)
            {
                returnString.Append(item.Name + "(" + item.Type.Name + ").");
            }

            PropertyInfo prop = GetPropertyInfo<TFirst, TSecond>(@this);

            returnString.Append(prop.Name + "(" + prop.PropertyType.Name + ").");

            string ret = returnString.ToString();
            // Each part ends with "."; removing the last character leaves the separators only
            // between parts.
            if (ret.Last() == '.') ret = CollectionHelper.AllButLast(ret).JoinString(string.Empty);

            return ret;
        }
    }
}
