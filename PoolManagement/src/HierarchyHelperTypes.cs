/// <summary>
/// Named after Unity's GetComponent lookups. GetComponentsInChildren is 0, the default.
/// </summary>
public enum HierarchySerachTypeEnum
{
    GetComponentsInChildren = 0,
    GetComponentInChildren,  
    GetComponent,
    GetComponents,
    GetComponentInParent,
    GetComponentsInParent,
    Children,
    Parents,
    ParentType,
    InRoot,
    DownwardsFromRoot,
    FirstNameRegex,
    CacheAll,
}

/// <summary>
/// None is 0, so an unset filter reads as None.
/// </summary>
public enum HierarchyFilterTypeEnum
{
    None = 0,
    FieldName, 
    Pattern,
    ByName,
    ByParent,
    ByReference,
    Child,
    Contains,
    NameRegex,
    All,
}

public enum HierarchyPatternMachTypeEnum
{
    /// <summary>
    /// All is 0, so an unset match type reads as All rather than Any.
    /// </summary>
    All = 0,
    Any,
}

public enum IAPStoreEntryProductType
{
	/// <summary>
	/// Consumable is 0, so NonConsumable is 1 and Subscription is 2.
	/// </summary>
	Consumable = 0,
	NonConsumable,
	Subscription,
}
