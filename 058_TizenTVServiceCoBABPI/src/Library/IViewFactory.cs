using System.Drawing;

namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /// <summary>
    /// The view factory interface
    /// </summary>
    /// <typeparam name="ViewType">The view type</typeparam>
    public interface IViewFactory<ViewType>
        where ViewType : class
    {
        /// <summary>
        /// Get UI type that can supported by this factory
        /// </summary>
        /// <returns>The string array of UI type that can be supported by this factory</returns>
        string[] GetSupportedUiTypes();


        /// <summary>
        /// Create or update the view using UI property.
        /// </summary>
        /// <param name="json">The UI prperty in json format.</param>
        /// <returns></returns>
        bool CanCreateView(string json);


        /// <summary>
        /// Create or update the view using UI property.
        /// </summary>
        /// <param name="json">The UI prperty in json format.</param>
        /// <param name="oldView">The view that has been created before. if propery can change the existing view, it's very useful. if oldView is not null, can update the view state. </param>
        /// <returns></returns>
        ViewType CreateOrUpdateView(string json, ViewType oldView);

        /// <summary>
        /// Get unfocused size that can  can supported by this factory
        /// </summary>
        /// <returns>Unfocused size</returns>
        Size? GetUnfocusedSize(string json);
        /// <summary>
        /// Get focused size that can  can supported by this factory
        /// </summary>
        /// <returns>focused size</returns>
        Size? GetFocusedSize(string json);

        /// <summary>
        /// The method called when the view which related to this view factory is focused.
        /// </summary>
        void OnFocused(ViewType view);
        /// <summary>
        /// The method called when the view which related to this view factory is unfocused.
        /// </summary>
        void OnUnfocused(ViewType view);
        /// <summary>
        /// The method called when the view which related to this view factory is clicked.
        /// </summary>
        void OnClicked(ViewType view);
    }
}
