using System.Collections.ObjectModel;

// Collections of the xsd-generated map elements (DeviceMap.cs). Each one holds the repeated
// elements of its parent; the keyed ones look an item up by the attribute the map code uses and
// give null when no item has it.

public class tSupportedVersions : Collection<tSupportedVersion>
{
}

public class tLocations : Collection<tLocation>
{
}

public class tVersions : Collection<tVersion>
{
}

public class tMessageDefs : Collection<tMessageDef>
{
    public tMessageDef this[string name]
    {
        get
        {
            foreach (tMessageDef messageDef in this)
            {
                if (messageDef.Name == name)
                {
                    return messageDef;
                }
            }
            return null;
        }
    }
}

public class tAliases : Collection<tAlias>
{
    public tAlias this[string name]
    {
        get
        {
            foreach (tAlias alias in this)
            {
                if (alias.Name == name)
                {
                    return alias;
                }
            }
            return null;
        }
    }
}

/// <summary>
/// Fields are looked up by ID, which is the Name when no ID is given.
/// </summary>
public class tFields : Collection<tField>
{
    public tField this[string id]
    {
        get
        {
            foreach (tField field in this)
            {
                if (field.ID == id)
                {
                    return field;
                }
            }
            return null;
        }
    }
}

/// <summary>
/// Typedefs are looked up by Name. FindTypeDef and FindParent also search the typedefs nested in
/// these ones.
/// </summary>
public class tTypeDefs : Collection<tTypeDef>
{
    public tTypeDef this[string name]
    {
        get
        {
            foreach (tTypeDef typeDef in this)
            {
                if (typeDef.Name == name)
                {
                    return typeDef;
                }
            }
            return null;
        }
    }

    public bool Contains(string name)
    {
        return (this[name] != null);
    }

    public tTypeDef FindTypeDef(string name)
    {
        tTypeDef result = this[name];
        for (int i = 0; (result == null) && (i < Count); i++)
        {
            if (this[i].TYPEDEF != null)
            {
                result = this[i].TYPEDEF.FindTypeDef(name);
            }
        }
        return result;
    }

    /// <summary>
    /// Gives the typedef whose nested typedefs hold the named one, or null for a typedef at this
    /// level.
    /// </summary>
    public tTypeDef FindParent(string name)
    {
        foreach (tTypeDef typeDef in this)
        {
            if (typeDef.TYPEDEF != null)
            {
                if (typeDef.TYPEDEF.Contains(name))
                {
                    return typeDef;
                }
                tTypeDef parent = typeDef.TYPEDEF.FindParent(name);
                if (parent != null)
                {
                    return parent;
                }
            }
        }
        return null;
    }
}
