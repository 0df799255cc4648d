using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// RadioButtonGroup class, which groups RadioButtons and maintains the invariant that no more than one RadioButton in the group
    /// can have the checked state simultaneously
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class RadioButtonGroup : SelectionGroup
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public RadioButtonGroup() : base()
        {

        }

        /// <summary>
        /// Retrieves a RadioButton from the group by index.
        /// </summary>
        /// <param name="index">The index valule should be less then the total number of radio buttons added to the group else it can cause unexpected behavior</param>
        /// <returns>The RadioButton at that index</returns>
        /// <since_tizen> 4 </since_tizen>
        public RadioButton GetItemByIndex(int index)
        {
            // No bounds check: an index outside the group throws from the underlying list.
            return itemGroup[index] as RadioButton;
        }

        /// <summary>
        /// Retrieves a RadioButton from the group by radio button ID.
        /// </summary>
        /// <param name="id">The id value of RadioButton added to the group, the id must be unique</param>
        /// <returns>radio button object or NULL</returns>
        /// <since_tizen> 4 </since_tizen>
        public RadioButton GetItemById(int id)
        {
            // Returns the first match, so with duplicate ids later buttons are never found.
            foreach (RadioButton item in itemGroup)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Add a RadioButton to a RadioButtonGroup.
        /// The RadioButton is set to be deselected.
        /// </summary>
        /// <param name="radio">The RadioButton object to be added to the radio button group</param>
        /// <since_tizen> 4 </since_tizen>
        public void Add(RadioButton radio)
        {
            // The button joins the shared selection list before its group reference is set.
            AddSelection(radio);
            radio.ItemGroup = this;
        }

        /// <summary>
        /// Remove a RadioButton object from the RadioButtonGroup.
        /// </summary>
        /// <param name="radio">The RadioButton object to be removed from the radio button group</param>
        /// <since_tizen> 4 </since_tizen>
        public void Remove(RadioButton radio)
        {
            RemoveSelection(radio);
            radio.ItemGroup = null;
        }

        // This function will be called when any selection in this group has been changed.
        protected override void SelectionHandler(Selection selection)
        {
            // Any item in the list that is not a RadioButton makes the foreach cast below throw
            // InvalidCastException.
            RadioButton target = selection as RadioButton;

            // A selection not registered in this group must not uncheck the group's buttons.
            if(!itemGroup.Contains(target))
            {
                TNLog.D("It is not in RadioButtonGroup");
                return;
            }

            // Unchecking every other member is what keeps at most one button checked in the group.
            foreach (RadioButton item in itemGroup)
            {
                if (target != item)
                {
                    item.CheckState = false;
                }
            }
        }
    }

    /// <summary>
    /// RadioButton class.
    /// RadioButtons should be different from ordinary checkboxes
    ///   - they are mutually exclusive if need
    ///   - they are determined and organized by business logic, such as subtitle selecting(displaying only a few languages but provided by many channels).
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class RadioButton : Selection
    {
        /// <summary>
        /// Creates a new instance of a RadioButton.
        /// </summary>
        /// <returns>A pointer to the newly allocated RadioButton. If memory exhausted then pointer will be equal to 0.</returns>
        private static RadioButton CreateInstance()
        {
            return new RadioButton();
        }

        /// <summary>
        /// static constructor initializing DALi type named RadioButton and setting the static function pointers
        /// </summary>
        static RadioButton() {
        }

        /// <summary>
        /// RadioButton constructor.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public RadioButton() : base()
        {

        }

        /// <summary>
        /// RadioButton constructor using style name.
        /// </summary>
        /// <param name="style">Style name.</param>
        /// <since_tizen> 4 </since_tizen>
        public RadioButton(string style) : base(style, "RadioButton")
        {
        }

        /// <summary>
        /// RadioButton constructor using attributes.
        /// </summary>
        /// <param name="attr">Attribute settings for RadioButton.. Default is NULL</param>
        /// <since_tizen> 4 </since_tizen>
        public RadioButton(RadioButton.Attributes attr = default(RadioButton.Attributes))
            : base(attr, "RadioButton")
        {
            
        }

        /// <summary>
        /// The RadioButtonGroup what this RadioButton belongs to.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public RadioButtonGroup ItemGroup
        {
            get
            {
                return itemGroup as RadioButtonGroup;
            }
            // Only the group sets this, so membership and the back reference stay in step.
            internal set
            {
                itemGroup = value;
            }
        }

        // inherit doc from base Selection
        protected override void OnSelected()
        {
            TNLog.D($"ProcessSelect current check state = {CheckState}");

            // A checked radio button stays checked when selected again; it is unchecked only by
            // the group when another member is chosen, and the click motion plays only on a real
            // change.
            if (!CheckState)
            {
                CheckState = true;

                PlayClickMotion();
            }
        }

        /// <summary>
        /// Provide a set of attributes for creating RadioButton.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public new class Attributes : Selection.Attributes
        {
            /// <summary>
            /// Constructor.
            /// Use the inherited attributes as they are 
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public Attributes() : base()
            {
            }

            /// <summary>
            /// Constructor associated with attributes.
            /// </summary>
            /// <param name="attrs">The source attributes structure to copy from.</param>
            /// <since_tizen> 4 </since_tizen>
            public Attributes(RadioButton.Attributes attrs) : base(attrs)
            {
            }

            /// <summary>
            /// Cloning itself.
            /// </summary>
            /// <returns>Cloned one</returns>
            /// <since_tizen> 4 </since_tizen>
            public override Control.Attributes Clone()
            {
                return new RadioButton.Attributes(this);
            }
        }
    }
}
