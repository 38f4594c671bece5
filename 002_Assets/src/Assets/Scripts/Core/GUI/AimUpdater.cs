// Set when the options change the aim sensitivity, for the aim to take the new value.
public static class AimUpdater
{
    public static bool valueChanged;
}
