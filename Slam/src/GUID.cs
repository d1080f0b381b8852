/// <summary>
/// A serializable id; a new one is fresh.
/// </summary>
[System.Serializable]
public class GUID
{
    public string Value = System.Guid.NewGuid().ToString();

    public override string ToString()
    {
        return Value;
    }
}
