using Jalbelio.Navigation;

/// <summary>
/// A navigation target, known by its type name. A meta screen stands for the list of screens the
/// flow gives it; a concrete screen is shown by its node in the container of its screen type.
/// </summary>
public class MHScreen
{
    public readonly bool isMeta;
    public readonly Manager.ScreenType screenType;
    public object args;

    public MHScreen(bool isMeta) : this(isMeta, Manager.ScreenType.Screen)
    {
    }

    public MHScreen(bool isMeta, Manager.ScreenType screenType)
    {
        this.isMeta = isMeta;
        this.screenType = screenType;
    }
}

/// <summary>
/// The bottom of the navigation stack; its node is resumed whenever the stack unwinds to it.
/// </summary>
public class RootScreen : MHScreen
{
    public RootScreen(bool isMeta) : base(isMeta)
    {
    }
}
