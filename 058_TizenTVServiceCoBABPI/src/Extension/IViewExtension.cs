using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Threading.Tasks;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.Service.CoBA.BPI.Extension
{
    /**
	@brief View extension methods
	*/
    public interface IViewExtension
    {
        /**
		@brief Create the view object
		@param parent The parent view object
		*/
        View Create(View parent, string json=null);
        /**
		@brief show
		@param json The ui property.
		*/
        void Show(string json = null);
        /**
		@brief Update the information 
		@param json The ui property.
		*/
        void Update(string json = null);
        /**
		@brief Hide the information 
		@param json The ui property.
		*/
        void Hide(string json = null);
        /**
		@brief destroy
		@param json The ui property.
		*/
        void Destroy(string json = null);
        /**
		@brief Target Json format in Doxygen style.
		*/
        string Doxygen();
    }
}
