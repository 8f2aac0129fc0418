/// <summary>
/// One element of a block in the block bases: the prefab name, its index (a suffix of the object
/// name) and its local position and rotation inside the block body.
/// </summary>
public class Element
{
    public string itemType;
    public int itemIndex;
    public float itemPosX;
    public float itemPosY;
    public float itemRotateY;
    public float itemRotateZ;
}
