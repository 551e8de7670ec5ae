/*
 * Builds LINQ expression trees at runtime so that a request object can filter and sort an
 * IQueryable of entities. FilterMinMax and FilterContains read the request's public properties by
 * reflection. Each set property is mapped to an entity property by cutting a fixed-length suffix
 * from its name, and the comparisons are ANDed into one Where predicate. OrderBy picks a column
 * and a direction and calls Queryable's sort method through the query provider. The two filters
 * turn any failure into a BadArgumentException with their own error id; OrderBy does not catch.
 * Each method returns a new query, so they chain.
 */
using MWallet.Contract.Models.Pagination;
using System;
using System.Linq;
using System.Linq.Expressions;
using MWallet.Contract.Attributes;
using MWallet.Contract.Exceptions;
using MWallet.Contract.Enums;
using System.Reflection;

namespace MWallet.Contract.Extensions.Pagination
{
    public static class FilterExtensions
    {
        /// <summary>
        /// Only nullable properties named ...Max or ...Min that hold a value take part. For
        /// example, AmountMin = 5 and AmountMax = 10 give obj.Amount &gt;= 5 &amp;&amp; obj.Amount
        /// &lt;= 10, both bounds inclusive.
        /// </summary>
        public static IQueryable<TEntity> FilterMinMax<TEntity, TRequest>(
            this IQueryable<TEntity> query, TRequest request)
        {
            try
            {
                if (request == null)
                    return query;

                var properties = typeof(TRequest).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                   .Where(property =>
                   {
                       // Non-nullable properties are skipped, so the default of a plain value
                       // type, such as 0, never becomes a bound.
                       if (property.Name.EndsWith("Max") || property.Name.EndsWith("Min"))
                           if (Nullable.GetUnderlyingType(property.PropertyType) != null)
                               return property.GetValue(request, null) != null;

                       return false;
                   });

                ParameterExpression x = Expression.Parameter(typeof(TEntity), "obj");
                Expression body = null;

                foreach (var p in properties)
                {
                    // Drops the last three characters, so "AmountMax" maps to entity property
                    // "Amount". If the entity has no such property, this throws and the catch
                    // reports it.
                    var column = Expression.Property(x, p.Name[0..^3]);
                    var filterVal = p.GetValue(request);

                    // Typing the constant as the column's type makes the operands match; a request
                    // value that cannot be held by that type throws here.
                    var expr = p.Name.EndsWith("Max") ?
                        Expression.LessThanOrEqual(column, Expression.Constant(filterVal, column.Type)) :
                        Expression.GreaterThanOrEqual(column, Expression.Constant(filterVal, column.Type));

                    body = body != null ?
                        Expression.AndAlso(body, expr) :
                        expr;
                }

                // With no active filter the predicate is u => true, so Where still applies but
                // keeps every row.
                return query.Where(body != null ? Expression.Lambda<Func<TEntity, bool>>(body, x) : (u => true));
            }
            catch (Exception)
            {
                // Any reflection or expression error ends up under this one error id, and the
                // original exception is not attached as inner.
                throw new BadArgumentException("incorectFilterMinMax", "Was An exception in FilterMinMax");
            }
        }

        /// <summary>
        /// Only properties marked FilteredProperty, of nullable or string type and not null, take
        /// part. Each is named after an entity property plus an eight-character suffix.
        /// </summary>
        public static IQueryable<TEntity> FilterContains<TEntity, TRequest>(
            this IQueryable<TEntity> query, TRequest request)
        {
            try
            {
                if (request == null)
                    return query;

                var properties = typeof(TRequest).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(property =>
                    {
                        if (Attribute.IsDefined(property, typeof(FilteredProperty)))
                            if (Nullable.GetUnderlyingType(property.PropertyType) != null
                                || property.PropertyType == typeof(string))
                                return property.GetValue(request, null) != null;

                        return false;
                    });

                ParameterExpression x = Expression.Parameter(typeof(TEntity), "obj");
                Expression body = null;

                foreach (var p in properties)
                {
                    // Drops the last eight characters, so a request property "NameContains" maps
                    // to entity property "Name".
                    var column = Expression.Property(x, p.Name[0..^8]);
                    var filterVal = p.GetValue(request);

                    // Enum columns get exact equality. Every other column gets a case-insensitive
                    // substring match on the trimmed string form of the request value.
                    var expr = column.Type.IsEnum 
                        ? Expression.Equal(column, Expression.Constant(filterVal, column.Type)) 
                        : CreateLike<TEntity>(column, filterVal.ToString().Trim());

                    // Null column values are ruled out first, so IndexOf is never reached on a
                    // null; a value-type column (a plain enum) can hold no null.
                    if (!column.Type.IsValueType)
                        expr = Expression.AndAlso(Expression.NotEqual(column, Expression.Constant(null, typeof(object))), expr);

                    body = body != null ? 
                        Expression.AndAlso(body, expr) : 
                        expr;
                }

                return query.Where(body != null ? Expression.Lambda<Func<TEntity, bool>>(body, x) : (u => true));
            }
            catch(Exception)
            {
                throw new BadArgumentException("incorectFilterContains", "Was An exception in FilterContains");
            }
        }

        /// <summary>
        /// Emits prop.IndexOf(value, comparison) &gt;= 0. The column type must have an
        /// IndexOf(string, StringComparison) method, as string does, or Expression.Call throws.
        /// With the default comparison, "abc" matches "xABCy".
        /// </summary>
        private static BinaryExpression CreateLike<T>(MemberExpression prop,
           string value, StringComparison comparison = StringComparison.InvariantCultureIgnoreCase)
        {
            return Expression.GreaterThanOrEqual(Expression.Call(prop, "IndexOf", null,
                new[] { Expression.Constant(value, typeof(string)), Expression.Constant(comparison) }), Expression.Constant(0));
        }
        /// <summary>
        /// Sorts by request.SortBy when TEntity has a property of that name, compared
        /// case-insensitively, and otherwise by defaultSortColumn. Preconditions: SortType is
        /// non-null, and defaultSortColumn names a public instance property. Example: SortBy
        /// "createdat" with SortType "asc" becomes OrderBy(ord =&gt; ord.CreatedAt).
        /// </summary>
        public static IQueryable<TEntity> OrderBy<TEntity>(this IQueryable<TEntity> query,
          BaseSearchRequestModel request, string defaultSortColumn, OrderTypeEnum defaultSortingType = OrderTypeEnum.OrderByDescending)
        {

            // "ASC" in any case gives ascending, "DESC" descending; any other value uses defaultSortingType.
            string orderType = request.SortType.ToUpper() == SortingTypeEnum.ASC.ToString() ? OrderTypeEnum.OrderBy.ToString() :
               request.SortType.ToUpper() == SortingTypeEnum.DESC.ToString() ? OrderTypeEnum.OrderByDescending.ToString() :
               defaultSortingType.ToString();

            var type = typeof(TEntity);
            var bindingAttr = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance;
            var property = type.GetProperties().Any(a => a.Name.ToUpper() == request.SortBy?.ToUpper()) ? type.GetProperty(request.SortBy, bindingAttr) : type.GetProperty(defaultSortColumn, bindingAttr);
            var parameter = Expression.Parameter(type, "ord");
            var propertyAccess = Expression.MakeMemberAccess(parameter, property);
            var orderByExp = Expression.Lambda(propertyAccess, parameter);
            // The enum member's name, "OrderBy" or "OrderByDescending", is used as the Queryable
            // method name; the generic arguments are the entity type and the key type.
            MethodCallExpression resultExp = Expression.Call(typeof(Queryable), orderType,
              new Type[] { type, property.PropertyType }, query.Expression, Expression.Quote(orderByExp));

            // Going through the provider keeps the sort inside the query expression, so it is
            // translated with the rest of the query.
            return query.Provider.CreateQuery<TEntity>(resultExp);
        }
    }
}
