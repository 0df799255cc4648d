namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// The VR360 feature manager of a player (Player.VR360). Nothing calls a member of it: it only
    /// knows its player.
    /// </summary>
    public class VR360
    {
        private readonly Player player;

        internal VR360(Player owner)
        {
            player = owner;
        }
    }
}
