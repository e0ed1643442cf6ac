/*
 * Door configurator service base that compares, converts and describes configurations. Compare
 * loads both configurations through the abstract GetConfigurationObject and walks their public
 * properties by reflection, recursing into nested objects to build a flat list of differences. It
 * then attaches old and new prices from GetAttributesPrices wherever a difference's name matches a
 * price part. Validation and conversion resolve a conversion strategy from the service provider,
 * keyed on the input type, on every call. AddProperties walks properties marked with
 * OrcaPropertyAttribute into a flat list of dotted names and labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Basket.ConfiguratorInterface.PropertyList;
using MiveNo.Data;

namespace MiveNo.Basket.ConfiguratorInterface.Orca;

public abstract class OrcaServiceBase : IOrcaService
{
  /// <summary>
  /// Used only to resolve conversion strategies when a call is made, not at construction.
  /// </summary>
  private readonly IServiceProvider _serviceProvider;

  public abstract Task<DoorPropertyWrapper> GetConfigurationAsync(Type configuration);

  protected abstract Task<IConfiguration> GetConfigurationObject(string configuration);

  protected abstract Task<IReadOnlyList<AttributePrice>> GetAttributesPrices(IConfiguration configuration);

  protected OrcaServiceBase(IServiceProvider serviceProvider)
  {
    _serviceProvider = serviceProvider;
  }

  public virtual async Task<OrcaValidationResponse> ValidateConfiguration(OrcaValidationRequest orcaValidationRequest)
  {
    // GetRequiredService throws when no strategy is registered for OrcaValidationRequest.
    IOrcaConversionStrategy<OrcaValidationRequest> strategy = _serviceProvider.GetRequiredService<IOrcaConversionStrategy<OrcaValidationRequest>>();
    return await strategy.ConvertAsync(orcaValidationRequest);
  }

  public virtual async Task<OrcaValidationResponse> ConvertToOrca<TConfiguration>(TConfiguration configuration)
  {
    // The strategy is chosen by the static type argument TConfiguration, not by the runtime type
    // of the argument.
    IOrcaConversionStrategy<TConfiguration> strategy = _serviceProvider.GetRequiredService<IOrcaConversionStrategy<TConfiguration>>();
    return await strategy.ConvertAsync(configuration);
  }

  public virtual async Task<CompareResponse> Compare(string first, string second)
  {
    return await Compare(first, second, Array.Empty<string>());
  }

  public async Task<CompareResponse> Compare(string first, string second, string[] propertiesToSkip)
  {
    CompareResponse result = new CompareResponse();
    // With either string null or empty, nothing is loaded and Differences keeps whatever
    // CompareResponse starts with.
    if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second))
      return result;
    IConfiguration firstDoor = await GetConfigurationObject(first);
    IConfiguration secondDoor = await GetConfigurationObject(second);
    List<Difference> differences = CompareObjects(firstDoor, secondDoor, propertiesToSkip);
    result.Differences = differences;
    IReadOnlyList<AttributePrice> firstDoorPrices = await GetAttributesPrices(firstDoor);
    IReadOnlyList<AttributePrice> secondDoorPrices = await GetAttributesPrices(secondDoor);
    foreach (Difference difference in result.Differences)
    {
      // Parts are matched case-insensitively against the difference name, which is a dotted path
      // for nested properties. Only the first match in each list is used.
      AttributePrice firstPrice = firstDoorPrices.FirstOrDefault((AttributePrice p) => string.Equals(p.Part, difference.Name, StringComparison.InvariantCultureIgnoreCase));
      AttributePrice secondPrice = secondDoorPrices.FirstOrDefault((AttributePrice p) => string.Equals(p.Part, difference.Name, StringComparison.InvariantCultureIgnoreCase));
      // A missing price counts as different from a present one. First price 0 and second absent
      // gives OldPrice 0 and NewPrice 0. When both are equal, the prices stay at their
      // Difference defaults.
      if (firstPrice?.Price != secondPrice?.Price)
      {
        difference.OldPrice = firstPrice?.Price ?? Decimal.Zero;
        difference.NewPrice = secondPrice?.Price ?? Decimal.Zero;
      }
    }
    return result;
  }

  private List<Difference> CompareObjects<T>(T obj1, T obj2, string[] propertiesToSkip, string parentProperty = "")
  {
    List<Difference> differenceList = new List<Difference>();
    // Only reachable with nulls at the top level, because nested null values are handled below
    // before any recursion.
    if (obj1 == null || obj2 == null)
      return differenceList;
    // Properties come from obj1's runtime type and are also read from obj2, so both must be of
    // that type for GetValue to succeed.
    foreach (PropertyInfo property in obj1.GetType().GetProperties())
    {
      // Skip entries are compared with the lower-cased simple property name at every depth, so
      // they must be written in lower case.
      if (!propertiesToSkip.Contains(property.Name.ToLower()))
      {
        object obj1Value = property.GetValue(obj1);
        object obj2Value = property.GetValue(obj2);
        // Parent "Frame" and property "Width" give "Frame.Width".
        string propertyName = string.IsNullOrEmpty(parentProperty) ? property.Name : parentProperty + "." + property.Name;
        if (obj1Value == null || obj2Value == null)
        {
          // This compares references, so two nulls add nothing, while exactly one null records "-"
          // for the missing side.
          if (obj1Value != obj2Value)
            differenceList.Add(new Difference()
            {
              Name = propertyName,
              OldValue = obj1Value == null ? "-" : obj1Value.ToString(),
              NewValue = obj2Value == null ? "-" : obj2Value.ToString()
            });
        }
        else if (property.PropertyType.IsPrimitive || property.PropertyType == typeof (string) || property.PropertyType.IsValueType)
        {
          // Boxed value types and strings are compared by value through object.Equals.
          if (!object.Equals(obj1Value, obj2Value))
            differenceList.Add(new Difference()
            {
              Name = propertyName,
              OldValue = obj1Value.ToString(),
              NewValue = obj2Value.ToString()
            });
        }
        else if (typeof (IEnumerable).IsAssignableFrom(property.PropertyType))
          differenceList.AddRange(CompareCollections(obj1Value, obj2Value, propertiesToSkip, propertyName));
        else
          differenceList.AddRange(CompareObjects(obj1Value, obj2Value, propertiesToSkip, propertyName));
      }
    }
    return differenceList;
  }

  /// <summary>
  /// The default returns nothing, so collection properties other than strings produce no
  /// differences unless a subclass overrides this.
  /// </summary>
  protected virtual List<Difference> CompareCollections<T>(T obj1, T obj2, string[] propertiesToSkip, string parentProperty = "")
  {
    return new List<Difference>();
  }

  public static string GetPropertyType(Type type, string? propertyName = null)
  {
    // A null type throws OrcaArgumentNullException.
    if (type == null)
      throw new OrcaArgumentNullException(nameof (type));
    if (!string.IsNullOrWhiteSpace(propertyName))
    {
      // Only a public property whose name matches exactly is found. An unknown name throws
      // OrcaPropertyTypeNotFoundException.
      Type propertyType = type.GetProperty(propertyName)?.PropertyType;
      if (propertyType == null)
        throw new OrcaPropertyTypeNotFoundException(propertyName!);
      type = propertyType;
    }
    // Nullable types are unwrapped, so int? gives "integer".
    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof (Nullable<>))
      return GetPropertyType(type.GetGenericArguments().FirstOrDefault());
    // Enums are checked before the type code, which would otherwise report their underlying
    // integer type.
    if (type.IsEnum)
      return type.FullName ?? type.Name;
    switch (Type.GetTypeCode(type))
    {
      case TypeCode.Boolean:
        return "bool";
      case TypeCode.String:
        return "string";
      case TypeCode.Int16:
      case TypeCode.Int32:
      case TypeCode.Int64:
        return "integer";
      case TypeCode.Single:
      case TypeCode.Double:
      case TypeCode.Decimal:
        return "number";
      default:
        // Types not listed, such as DateTime or Byte, return their short name.
        return type.Name;
    }
  }

  /// <summary>
  /// The four names the switch in GetPropertyType can return for built-in types.
  /// </summary>
  public static readonly string[] KnownPrimitives = new string[] { "bool", "string", "integer", "number" };

  public virtual List<DoorProperties> AddProperties(Type type)
  {
    // The root starts with no name prefix, no labels and no leaf state.
    return this.BuildPropertiesForType(type, null, null, new List<string>(), null);
  }

  private List<DoorProperties> BuildPropertiesForType(
    Type type,
    string parentName,
    string parentLabel,
    List<string> parentLabels,
    OrcaPropertyAttribute.LeafState? leafState)
  {
    List<DoorProperties> properties = new List<DoorProperties>();
    foreach (PropertyInfo property in type.GetProperties())
    {
      // Properties without OrcaPropertyAttribute are left out entirely, including anything nested
      // beneath them.
      OrcaPropertyAttribute customAttribute = property.GetCustomAttribute<OrcaPropertyAttribute>();
      if (customAttribute != null)
      {
        // The attribute's own leaf state wins, otherwise the inherited one applies.
        OrcaPropertyAttribute.LeafState? currentLeafState = customAttribute.CurrentLeafState ?? leafState;
        string name;
        if (!string.IsNullOrEmpty(parentName))
          name = parentName + "." + customAttribute.Name;
        else
          name = customAttribute.Name;
        // A fresh copy per property keeps sibling branches from sharing one ancestor label list.
        List<string> propertyParentLabels = new List<string>(parentLabels);
        if (parentLabel != null)
          propertyParentLabels.Add(parentLabel);
        if (customAttribute.IsComplexType)
        {
          // A complex property adds no entry of its own. It becomes the name prefix and parent
          // label for its children.
          properties.AddRange(this.BuildPropertiesForType(property.PropertyType, name, customAttribute.Label, propertyParentLabels, currentLeafState));
        }
        else
        {
          string label;
          if (currentLeafState.HasValue)
          {
            // ActiveLeaf picks ActiveLeafLabel and any other state picks InactiveLeafLabel. A null
            // label falls back to parentLabel, and Label is ignored while a leaf state is set.
            label = (currentLeafState == OrcaPropertyAttribute.LeafState.ActiveLeaf ? customAttribute.ActiveLeafLabel : customAttribute.InactiveLeafLabel) ?? parentLabel;
          }
          else
            label = customAttribute.Label ?? parentLabel;
          // Type is taken from the attribute, not from the reflected property type.
          properties.Add(new DoorProperties()
          {
            ParentLabels = propertyParentLabels.ToArray(),
            Label = label,
            Name = name,
            Type = customAttribute.Type
          });
        }
      }
    }
    return properties;
  }
}
