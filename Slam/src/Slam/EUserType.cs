namespace Slam
{
    //User - real user from database.
    //FakeUser - User from the FakeUserInfo.
    //RealTeamUser - User from the database craeted by the ADMIN that must be compared to a real user when asking for his stats.
    public enum EUserType
    {
        /// <summary>
        /// Values follow declaration order from 0, so adding a kind changes nothing before it.
        /// </summary>
        User,
        FakeUser,
        RealTeamUser
    }
}
