using Slam;

/// <summary>
/// The match being played; MyPlayer takes its values from the user.
/// </summary>
public class SlamMatch
{
    public class Player
    {
        private SlamUser myUser;

        public Player(SlamUser aUser)
        {
            myUser = aUser;
        }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public int Focus
        {
            get
            {
                return myUser.Focus;
            }
        }

        public bool IsOnFire { get; private set; }

        public int GetAbilityLevel(Tricks aTrick)
        {
            return myUser.GetAbilityLevel(aTrick);
        }

        public void CatchOnFire()
        {
            IsOnFire = true;
        }
    }

    public Player MyPlayer { get; private set; }

    public SlamMatch(SlamUser aUser)
    {
        MyPlayer = new Player(aUser);
    }
}
