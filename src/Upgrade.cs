/*
 * Holds one upgrade's price, modifier table, display texts and icon name in public fields that a
 * single constructor fills.
 */
using System.Collections;

public class Upgrade {
    public int price;
    public Hashtable modifer;
    public string title;
    public string description;
    public string shortDesc;
    public string iconName;

    /// <summary>
    /// Arguments come in the order price, modifer, iconName, title, shortDesc, description, which
    /// differs from the field order, so callers must follow this order.
    /// </summary>
    public Upgrade(int price, Hashtable modifer, string iconName, string title, string shortDesc, string description) {
        this.price = price;
        this.modifer = modifer;
        this.title = title;
        this.description = description;
        this.shortDesc = shortDesc;
        this.iconName = iconName;
    }
}
