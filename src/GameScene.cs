/// <summary>
/// The game scene's script; only the flag that the character-select scene sets on leaving is here.
/// </summary>
public class GameScene
{
    public static bool NeedHomePage;
}
