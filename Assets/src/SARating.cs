// Rating areas of GetRatings / SquadGetRatings, numbered as the server's answers are ordered
// (1 previous week, as the main-menu previews ask; player 7 chat region and 8 mercs).
public static class SARating
{
   public const int Personal = 2;
   public const int AllTime = 3;
   public const int Royale2 = 4;
   public const int Royale = 5;
   public const int Region = 6;

   /// <summary>
   /// This is a separate numbering for SquadGetRatings, so the equal values in the two blocks do
   /// not clash.
   /// </summary>
   public const int Squad = 2;
   public const int SquadRoyale = 3;
   public const int SquadAllTime = 4;
   public const int Tournament = 5;
   public const int Alliance = 6;
}
