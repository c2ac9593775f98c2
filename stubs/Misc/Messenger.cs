// Stand-in for the Messenger event helper (Unify community): Cleanup only; no listeners are kept.
public static class Messenger
{
    public static void Cleanup()
    {
    }
}
