// Stand-in for the U8SDK sign-in service: only the login methods the game compares against.
public class U8SDKInterface
{
    public enum LoginMethod { Fast }
}
