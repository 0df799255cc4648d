using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The enumeration for the direction.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// To go up
        /// </summary>
        Up = 0,
        /// <summary>
        /// To go down
        /// </summary>
        Down = 1,
        /// <summary>
        /// To go left
        /// </summary>
        Left = 2,
        /// <summary>
        /// To go right
        /// </summary>
        Right = 3,
    };

    /// <summary>
    /// The enumeration for the dock.
    /// </summary>
    public enum Dock
    {
        /// <summary>
        /// At the left
        /// </summary>
        Left = 0,
        /// <summary>
        /// At the top
        /// </summary>
        Top = 1,
        /// <summary>
        /// At the right
        /// </summary>
        Right = 2,
        /// <summary>
        /// At the bottom
        /// </summary>
        Bottom = 3,
    };

    /// <summary>
    /// The enumeration for the orientation.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Horizontal orientation
        /// </summary>
        Hortizontal = 0,
        /// <summary>
        /// Vertical orientation
        /// </summary>
        Vertical = 1,
    };

    /// <summary>
    /// The enumeration for the voice navigation key
    /// </summary>
    public enum VoiceNavigationKey
    {
        /// <summary>
        /// Voice Left key
        /// </summary>
        Left = 0,
        /// <summary>
        /// Voice Right key
        /// </summary>
        Right = 1,
        /// <summary>
        /// Voice Up key
        /// </summary>
        Up = 2,
        /// <summary>
        /// Voice Down key
        /// </summary>
        Down = 3,
        /// <summary>
        /// Voice Previous key
        /// </summary>
        Previous = 4,
        /// <summary>
        /// Voice Next key
        /// </summary>
        Next = 5,
        /// <summary>
        /// Voice Move-To-First key
        /// </summary>
        MoveToFirst = 6,
        /// <summary>
        /// Voice Move-To-Last key
        /// </summary>
        MoveToLast = 7,
        /// <summary>
        /// Voice Select key
        /// </summary>
        Select = 8,
        /// <summary>
        /// Voice Select-Nth key
        /// </summary>
        SelectNth = 9,
        /// <summary>
        /// Voice PageLeft key
        /// </summary>
        PageLeft = 10,
        /// <summary>
        /// Voice PageRight key
        /// </summary>
        PageRight = 11,
        /// <summary>
        /// Voice PageUp key
        /// </summary>
        PageUp = 12,
        /// <summary>
        /// Voice PageDown key
        /// </summary>
        PageDown = 13,
        /// <summary>
        /// Voice PreviousPage key
        /// </summary>
        PreviousPage = 14,
        /// <summary>
        /// Voice NextPage key
        /// </summary>
        NextPage = 15,
        /// <summary>
        /// Voive MoveLeftByN key
        /// </summary>
        MoveLeftByN = 16,
        /// <summary>
        /// Voive MoveRightByN key
        /// </summary>
        MoveRightByN = 17,
        /// <summary>
        /// Voive MoveUpByN key
        /// </summary>
        MoveUpByN = 18,
        /// <summary>
        /// Voive MoveDownByN key
        /// </summary>
        MoveDownByN = 19,
        /// <summary>
        /// Voice MoveToNth key
        /// </summary>
        MoveToNth = 20,
    };

    /// <summary>
    /// The enumeration for the enlarge type.
    /// </summary>
    public enum EnlargeType
    {
        /// <summary>
        /// To enlarge all of the properties
        /// </summary>
        All = 0,
        /// <summary>
        /// To enlarge just text
        /// </summary>
        TextOnly = 1,
        /// <summary>
        /// Not to enlarge (EnlargeNone: the same)
        /// </summary>
        None = 2,
        EnlargeNone = None,
    };
}
