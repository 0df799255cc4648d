using System.Collections.Generic;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// ViewModel基类，一个ViewModel需要继承自ViewModelBase
    /// ViewModel中会关联一个View，也可以不关联View。比如对于
    /// 菜单类应用，一级菜单页面对应的ViewModel会关联一个菜单View,
    /// 而二级菜单里的功能项（如fineTune）对应的ViewModel就不会关联
    /// View，但对于二级对应的ViewModel来说，一级菜单对应的View就
    /// 是它的容器View；
    /// </summary>
    public abstract class ViewModelBase: ModelBase
    {
        /// <summary>
        /// 一个ViewModel通常会有一个对应的View，将View的接口定义为IBaseView,
        /// 所有的View类都需要继似自IBaseView，这样可以统一管理View；
        /// </summary>
        private readonly IBaseView view;

        /// <summary>
        /// ViewModel类
        /// </summary>
        /// <param name="view">ViewModel对应的View接口类</param>
        protected ViewModelBase(IBaseView view = null)
        {
            // A null view is allowed and is the default, so View may be null for view models that
            // live inside another view model's container view.
            this.view = view;
        }

        /// <summary>
        /// ViewModel对应的View
        /// </summary>
        public object View => view;

        /// <summary>
        /// DataCollection列表，一个ViewModel中可以有多个DataCollection,比如一个TV菜单信息源中
        /// "ChannelName", "Audio", "Video", "Sound", "Gamemode","NetSetting","SystemInfo"可
        /// 以对应不同的DataCollection类；
        /// </summary>
        public IList<DataCollectionBase> DataCollectionList { get { return dataCollectionList; } }
        /// <summary>
        /// Created once per instance and never replaced, so the DataCollectionList reference stays
        /// valid for the view model's lifetime; the list accepts duplicates and null entries.
        /// </summary>
        private IList<DataCollectionBase> dataCollectionList = new List<DataCollectionBase>();

        /// <summary>
        /// 添加collection
        /// </summary>
        /// <param name="dataCollection">待添加的collection项</param>
        public void AddCollection(DataCollectionBase dataCollection)
        {
            dataCollectionList.Add(dataCollection);
        }

        /// <summary>
        /// 删除collection
        /// </summary>
        /// <param name="collectionItem">待删除的collection项</param>
        public void RemoveCollection(DataCollectionBase collectionItem)
        {
            // Removes only the first matching entry; removing an item not in the list is a no-op.
            dataCollectionList.Remove(collectionItem);
        }

        /// <summary>
        /// 移除指定索引处的Collection
        /// </summary>
        /// <param name="index">索引值</param>
        public void RemoveCollectionAt(int index)
        {
            // Throws ArgumentOutOfRangeException when index is negative or not below the current
            // count.
            dataCollectionList.RemoveAt(index);
        }

        /// <summary>
        /// 删除列表中的所有Collection
        /// </summary>
        public void ClearAll()
        {
            dataCollectionList.Clear();
        }

    } //end class ViewModelBase
}
