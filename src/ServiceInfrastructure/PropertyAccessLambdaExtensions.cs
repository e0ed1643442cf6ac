/*
 * Turns member-access lambdas into PropertyInfo and reads or writes that property through
 * reflection. Handlers use this to name, copy and set request and result properties.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;
    using System;
    using System.Linq.Expressions;
    using System.Reflection;

    public static class PropertyAccessLambdaExtensions
    {
        public static PropertyInfo GetPropertyInfo<T>(Expression<Func<T, object>> memberLambda)
            where T : IConfiguration
        {
            return GetPropertyInfo<T, object>(memberLambda);
        }

        public static PropertyInfo? GetPropertyInfo<TObject, TValue>(this Expression<Func<TObject, TValue>> memberLambda)
        {
            // A Convert node is unwrapped first, so x => x.Count typed as object still resolves. A
            // lambda that is not a member access returns null.
            return (PropertyInfo?)(((memberLambda.Body as UnaryExpression)?.Operand ?? memberLambda.Body) as MemberExpression)?.Member;
        }

        public static TValue? GetPropertyValue<TObject, TValue>(this TObject target, Expression<Func<TObject, TValue>> memberLambda)
        {
            // Unlike GetPropertyInfo, the body is cast directly, so the lambda must be a bare
            // property access.
            var member = (MemberExpression)memberLambda.Body;
            return (TValue?)((PropertyInfo)member.Member).GetValue(target);
        }

        public static void SetPropertyValue<TObject, TValue>(this TObject target, Expression<Func<TObject, TValue>> memberLambda, TValue? value)
        {
            var member = (MemberExpression)memberLambda.Body;
            ((PropertyInfo)member.Member).SetValue(target, value, null);
        }
    }
}
