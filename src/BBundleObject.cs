/// <summary>
/// One loader's request to the bundle manager.
/// </summary>
public class BBundleObject
{
    public BBundleLoader Loader { get; private set; }

    public BBundleObject(BBundleLoader loader)
    {
        Loader = loader;
    }
}
