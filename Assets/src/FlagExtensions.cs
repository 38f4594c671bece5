// Bit flags kept in an int (settings masks sent to and from the server).
public static class FlagExtensions
{
    public static bool HasFlag(this int value, int flag)
    {
        // True only if every bit of flag is set, so a zero flag is always true.
        return (value & flag) == flag;
    }

    public static int SetFlag(this int value, bool on, int flag)
    {
        // Sets or clears just the bits of flag and leaves the others as they were.
        return on ? value | flag : value & ~flag;
    }
}
