using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Weldevik.Diagnostics;
using Weldevik.Internal;
using Weldevik.Linq;
using Weldevik.Linq.Helpers;

namespace Weldevik
{
    /// <summary>
    /// Contains extension methods for <see cref="Expression"/> instances.
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Gets the <see cref="MemberExpression"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberExpression"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        public static MemberExpression? GetMemberExpression(LambdaExpression expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberExpressionInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="MemberExpression"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberExpression"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="MemberExpression"/> of an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// Expression<Func<Customer, string>> expression3 = x => x.Name;
        /// var memberExpression3 = expression3.GetMemberExpression();
        /// Debug.Assert(object.ReferenceEquals(((ParameterExpression)memberExpression3.Expression).Type, typeof(Customer)));
        /// ]]>
        /// </code>
        /// </example>
        public static MemberExpression? GetMemberExpression<TClass>(this Expression<Func<TClass, object?>> expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberExpressionInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="MemberExpression"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <typeparam name="TMember">
        /// Type of the member.
        /// </typeparam>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberExpression"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="MemberExpression"/> of an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// Expression<Func<Customer, string?>> expression3 = x => x.Name;
        /// var memberExpression3 = expression3.GetMemberExpression();
        /// Debug.Assert(object.ReferenceEquals(((ParameterExpression)memberExpression3.Expression).Type, typeof(Customer)));
        /// ]]>
        /// </code>
        /// </example>
        public static MemberExpression? GetMemberExpression<TClass, TMember>(this Expression<Func<TClass, TMember>> expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberExpressionInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="MemberInfo"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberInfo"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="MemberInfo"/> of a lambda expression.
        /// <code language="cs">
        /// <![CDATA[
        /// LambdaExpression expression1 = () => value;
        /// var memberInfo1 = expression1.GetMemberInfo();
        /// Debug.Assert(string.Equals(memberInfo1.Name, "value"));
        /// ]]>
        /// </code>
        /// </example>
        public static MemberInfo? GetMemberInfo(this LambdaExpression expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberInfoInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="MemberInfo"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberInfo"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="MemberInfo"/> of an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// Expression<Func<Customer, string>> expression3 = x => x.Name;
        /// var memberInfo3 = expression3.GetMemberInfo();
        /// Debug.Assert(string.Equals(memberInfo3.Name, "Name"));
        /// ]]>
        /// </code>
        /// </example>
        public static MemberInfo? GetMemberInfo<TClass>(this Expression<Func<TClass, object?>> expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberInfoInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="MemberInfo"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <typeparam name="TMember">
        /// Type of the member.
        /// </typeparam>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberInfo"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="MemberInfo"/> of an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer();
        /// var memberInfo4 = customer.GetMemberInfo(x => x.Name);
        /// Debug.Assert(string.Equals(memberInfo4.Name, "Name"));
        /// ]]>
        /// </code>
        /// </example>
        public static MemberInfo? GetMemberInfo<TClass, TMember>(this TClass instance, Expression<Func<TClass, TMember>> expression)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberInfoInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="PropertyInfo"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="PropertyInfo"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        public static PropertyInfo? GetPropertyInfo(this LambdaExpression expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetPropertyInfoInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="PropertyInfo"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="PropertyInfo"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="PropertyInfo"/> of an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// Expression<Func<Customer, string>> expression4 = x => x.Name;
        /// var propertyInfo5 = expression4.GetPropertyInfo();
        /// Debug.Assert(string.Equals(propertyInfo5.Name, "Name"));
        /// ]]>
        /// </code>
        /// </example>
        public static PropertyInfo? GetPropertyInfo<TClass>(this Expression<Func<TClass, object?>> expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetPropertyInfoInternal(expression);
        }

        /// <summary>
        /// Gets the <see cref="PropertyInfo"/> for the specified <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <typeparam name="TMember">
        /// Type of the member.
        /// </typeparam>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="PropertyInfo"/>, or <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the <see cref="PropertyInfo"/> of an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer();
        /// var propertyInfo4 = customer.GetPropertyInfo(x => x.Name);
        /// Debug.Assert(string.Equals(propertyInfo4.Name, "Name"));
        /// ]]>
        /// </code>
        /// </example>
        public static PropertyInfo? GetPropertyInfo<TClass, TMember>(this TClass instance, Expression<Func<TClass, TMember>> expression)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetPropertyInfoInternal(expression);
        }

        /// <summary>
        /// Gets the name of the member specified by the supplied <paramref name="expression"/>.
        /// </summary>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The member name.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the member name from a lambda expression.
        /// <code language="cs">
        /// <![CDATA[
        /// var value = 84;
        /// LambdaExpression expression1 = () => value;
        /// Debug.Assert(string.Equals(expression1.GetMemberName(), "value"));
        /// ]]>
        /// </code>
        /// </example>
        public static string GetMemberName(this LambdaExpression expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return expression.GetMemberInfo()!.Name;
        }

        /// <summary>
        /// Gets the name of the member specified by the supplied <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The member name.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the member name from an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// Expression<Func<Customer, string>> expression3 = x => x.Name;
        /// Debug.Assert(string.Equals(expression3.GetMemberName(), "Name"));
        /// ]]>
        /// </code>
        /// </example>
        public static string GetMemberName<TClass>(this Expression<Func<TClass, object?>> expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            return expression.GetMemberInfo()!.Name;
        }

        /// <summary>
        /// Gets the name of the member specified by the supplied <paramref name="expression"/>.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <typeparam name="TMember">
        /// Type of the member.
        /// </typeparam>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The member name.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the member name from an expression.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer();
        /// Debug.Assert(string.Equals(customer.GetMemberName(x => x.Name), "Name"));
        /// ]]>
        /// </code>
        /// </example>
        public static string GetMemberName<TClass, TMember>(this TClass instance, Expression<Func<TClass, TMember>> expression)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            return GetMemberInfo(expression)!.Name;
        }

        /// <summary>
        /// Gets the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// </summary>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <param name="defaultValue">
        /// Default value of member.
        /// </param>
        /// <returns>
        /// The member value, else <paramref name="defaultValue"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer();
        /// Debug.Assert(string.Equals(customer.GetMemberValue(x => x.Name), null));
        /// ]]>
        /// </code>
        /// </example>
        public static object? GetMemberValue(this object instance, LambdaExpression expression, object? defaultValue)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            var result = instance;
            var members = expression.GetNavigationMembers();
            // For x => x.A.B.C the members are [A, B, C]; A and B are read here and C is read
            // after the loop.
            for (var i = 0; i < members.Count - 1; i++)
            {
                var member = members[i];
                result = result.GetMemberValue(member);
                // A null intermediate stops the walk and yields the supplied default, so a partly
                // unset path never throws a null reference error.
                if (result is null) return defaultValue;
            }

            // A null read from the final member is returned as null, not as the default; the
            // default only covers a null part of the path before the last member.
            return result.GetMemberValue(members[members.Count - 1]);
        }

        /// <summary>
        /// Gets the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <typeparam name="TMember">
        /// Type of the member.
        /// </typeparam>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The member value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer();
        /// Debug.Assert(string.Equals(customer.GetMemberValue(x => x.Name), null));
        /// ]]>
        /// </code>
        /// </example>
        public static TMember GetMemberValue<TClass, TMember>(this TClass instance, Expression<Func<TClass, TMember>> expression)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            // Boxing default(TMember) lets the untyped walk return it when an intermediate member
            // is null.
            var value = instance.GetMemberValue(expression, default(TMember));
            // A null result maps to default(TMember) so that a null is never unboxed into a value
            // type.
            if (value is null) return default!;
            return (TMember)value;
        }

        /// <summary>
        /// Sets the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// </summary>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <param name="value">
        /// Value of member.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to set the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer { Name = "Cagliostro" };
        /// Expression<Func<Customer, string?>> expression3 = x => x.Name;
        /// customer.SetMemberValue(expression3, "Alessandro di Cagliostro");
        /// ]]>
        /// </code>
        /// </example>
        public static void SetMemberValue(this object instance, LambdaExpression expression, object? value)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            // Same walk as the getter: every member but the last is read, then the last is written
            // on the object reached.
            var members = expression.GetNavigationMembers();
            var result = instance;
            for (var i = 0; i < members.Count - 1; i++)
            {
                var member = members[i];
                result = result.GetMemberValue(member);
                // A null intermediate object ends the call without writing anything and without
                // raising an error.
                if (result is null) return;
            }

            result.SetMemberValue(members[members.Count - 1], value);
        }

        /// <summary>
        /// Sets the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// </summary>
        /// <typeparam name="TClass">
        /// Type of the class.
        /// </typeparam>
        /// <typeparam name="TMember">
        /// Type of the member.
        /// </typeparam>
        /// <param name="instance">
        /// Instance of the object.
        /// </param>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <param name="value">
        /// Value of member.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// -or-
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// The sample demonstrates how to set the value of a member on the specified <paramref name="expression"/> on the supplied object.
        /// <code language="cs">
        /// <![CDATA[
        /// var customer = new Customer { Name = "Cagliostro" };
        /// customer.SetMemberValue(x => x.Name, "Giuseppe Balsamo");
        /// ]]>
        /// </code>
        /// </example>
        public static void SetMemberValue<TClass, TMember>(this TClass instance, Expression<Func<TClass, TMember>> expression, TMember value)
        {
            Checks.CheckArgNotNull(instance, nameof(instance));
            Checks.CheckArgNotNull(expression, nameof(expression));

            // The cast to object? picks the untyped overload; without it the call would resolve
            // back to this generic method and recurse.
            instance.SetMemberValue(expression, (object?)value);
        }

        /// <summary>
        /// Gets all <see cref="MemberInfo"/> instances that appear in the given <paramref name="expression"/>.
        /// </summary>
        /// <param name="expression">
        /// <see cref="Expression{TDelegate}"/> to use.
        /// </param>
        /// <returns>
        /// The <see cref="MemberInfo"/> members.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="expression"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="Exception">
        /// Invalid member specification
        /// </exception>
        /// <example>
        /// The sample demonstrates how to get navigation members of a lambda expression.
        /// <code language="cs">
        /// <![CDATA[
        /// LambdaExpression expression1 = () => value;
        /// var navigationMembers1 = expression1.GetNavigationMembers();
        /// Debug.Assert(string.Equals(navigationMembers1[0].Name, "value"));
        /// ]]>
        /// </code>
        /// </example>
        public static List<MemberInfo> GetNavigationMembers(this LambdaExpression expression)
        {
            Checks.CheckArgNotNull(expression, nameof(expression));

            // Leading Convert nodes are removed first, so a boxing lambda such as x =>
            // (object)x.Age still yields its member chain.
            var current = GetMemberExpressionInternal(expression);
            // A body that is not a member access, such as a method call or a constant, is rejected
            // here, so the list returned is never empty.
            if (current is null) throw new Exception("Invalid member specification");

            var navigationMembers = new List<MemberInfo>();
            // Walks from the outermost member toward the root and stops at the first node that is
            // not a member access, such as the lambda parameter or a closure constant.
            for (; current is not null; current = current.Expression as MemberExpression)
            {
                // Inserting at index 0 turns the outermost-first walk into root-first order: x.A.B
                // gives [A, B].
                navigationMembers.Insert(0, current.Member);
            }

            return navigationMembers;
        }

        private static MemberExpression? GetMemberExpressionInternal(LambdaExpression? expression)
        {
            if (expression is null) return null;
            var body = expression.Body;
            // Nested Convert and ConvertChecked nodes are peeled off, such as the boxing added
            // when a value-type member is returned as object.
            while (body.NodeType == ExpressionType.Convert || body.NodeType == ExpressionType.ConvertChecked)
            {
                body = ((UnaryExpression)body).Operand;
            }

            // Null when the unwrapped body is not a member access.
            return body as MemberExpression;
        }

        private static MemberInfo? GetMemberInfoInternal(LambdaExpression? expression)
        {
            var memberExpression = GetMemberExpressionInternal(expression);
            // A non-member body throws here, while GetMemberExpression returns null for the same
            // input.
            if (memberExpression is null) throw new Exception("Invalid member specification");
            return memberExpression.Member;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static PropertyInfo? GetPropertyInfoInternal(LambdaExpression? expression)
        {
            // Null when the member is a field; a non-member body still throws inside
            // GetMemberInfoInternal.
            return GetMemberInfoInternal(expression) as PropertyInfo;
        }

        internal static Expression CreateGetValueOrDefault(this Expression expression)
        {
            // Builds a constant holding the default instance of the non-nullable base type, for
            // example 0 for int?.
            var defaultValue = Activation.CreateInstance(expression.Type.GetNonNullableBaseType());
            // Coalesce takes the constant when the nullable value is null, which turns int? into
            // int.
            return Expression.Coalesce(expression, Expression.Constant(defaultValue));
        }

        internal static Expression? ConvertExpression(this Expression? expression, Type targetType)
        {
            if (expression is null) return default;
            var type = expression.Type;
            if (targetType == type)
            {
                return expression;
            }

            // Only conversions between a type and its nullable form, in either direction, are
            // handled; any other pair of types gives null.
            if (targetType.GetNonNullableBaseType() == type.GetNonNullableBaseType())
            {
                // Widening to the nullable form is a plain Convert; narrowing to the non-nullable
                // form replaces null with the default value.
                if (targetType.IsNullable())
                {
                    return Expression.Convert(expression, targetType);
                }
                return CreateGetValueOrDefault(expression);
            }

            return default;
        }

        internal static ConstantExpression? EvaluateConstant(this Expression? expression)
        {
            if (expression is null) return null;
            if (expression is ConstantExpression constantExpression) return constantExpression;
            ConstantExpression? result;
            // Only an expression with no free parameters can be compiled into a lambda that takes
            // no arguments and evaluated.
            var parameters = expression.GetParameters();
            if (parameters.Length == 0)
            {
                try
                {
                    // The result is typed as expression.Type, not as the runtime type, so the node
                    // can stand in for the original expression.
                    result = Expression.Constant(Expression.Lambda(expression).Compile().DynamicInvoke(), expression.Type);
                }
                catch (Exception)
                {
                    // Ignore
                    result = default;
                }
            }
            else return null;

            return result;
        }

        internal static ParameterExpression? FindParameterExpression(this Expression? expression)
        {
            if (expression is null) return null;
            // Steps down through instance method calls and member accesses until it reaches a
            // parameter or a node of another kind.
            for (; ; )
            {
                var methodCallExpression = expression as MethodCallExpression;
                if (methodCallExpression is not null)
                {
                    // A static method call has a null Object, so the next pass ends at the break
                    // and null is returned.
                    expression = methodCallExpression.Object!;
                    continue;
                }

                var memberExpression = expression as MemberExpression;
                if (memberExpression is not null)
                {
                    var parameterExpression1 = memberExpression.Expression as ParameterExpression;
                    if (parameterExpression1 is not null)
                    {
                        return parameterExpression1;
                    }

                    // A static member has a null Expression, which likewise ends the walk with
                    // null.
                    expression = memberExpression.Expression!;
                    continue;
                }

                break;
            }

            return null;
        }

        internal static ParameterExpression[] GetParameters(this Expression? expression)
        {
            var analyzer = new ExpressionParameterAnalyzer(expression);
            return analyzer.GetParameters();
        }

        internal static bool IsQuoted(Expression? expression)
        {
            return expression is not null && expression.NodeType == ExpressionType.Quote;
        }

        [return: NotNullIfNotNull(nameof(expression))]
        internal static Expression? RemoveOuterQuoteExpressions(this Expression? expression)
        {
            if (expression is not null)
            {
                while (expression.NodeType == ExpressionType.Quote)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }
            }

            return expression;
        }

        [return: NotNullIfNotNull(nameof(expression))]
        internal static Expression? RemoveOuterConvertExpressions(this Expression? expression)
        {
            if (expression is not null)
            {
                while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }
            }

            return expression;
        }

        [return: NotNullIfNotNull(nameof(expression))]
        internal static Expression? RemoveOuterQuoteAndConvertExpressions(this Expression? expression)
        {
            if (expression is not null)
            {
                while (expression.NodeType == ExpressionType.Quote ||
                       expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }
            }

            return expression;
        }

        internal static bool TryEvaluate(this Expression? expression, out object? result)
        {
            if (expression is null)
            {
                result = default;
                return false;
            }

            try
            {
                // Compiles the whole subtree into a lambda with no arguments; any free parameter
                // makes compiling fail, and that ends up as false.
                var lambda = Expression.Lambda(expression).Compile();
                result = lambda.DynamicInvoke();
                return true;
            }
            catch (Exception)
            {
                // Ignore
                result = default;
                return false;
            }
        }

        internal static bool TryEvaluateArguments(this MethodCallExpression? methodCallExpression, out object?[] result)
        {
            if (methodCallExpression is null)
            {
                result = Array.Empty<object>();
                return false;
            }

            // One entry is collected per argument, in argument order.
            List<object?> result1 = new List<object?>();
            foreach (var expression in methodCallExpression.Arguments)
            {
                try
                {
                    // A lambda argument is compiled into a delegate and passed as is, not invoked.
                    if (expression is LambdaExpression lambdaExpression)
                    {
                        var @delegate = lambdaExpression.Compile();
                        result1.Add(@delegate);
                    }
                    else
                    {
                        var lambda = Expression.Lambda(expression);
                        var value = lambda.Compile().DynamicInvoke();
                        result1.Add(value);
                    }
                }
                catch (Exception)
                {
                    // Ignore
                    result = Array.Empty<object>();
                    // A single failing argument discards every value already collected.
                    return false;
                }
            }

            result = result1.ToArray();
            return true;
        }
    }
}
