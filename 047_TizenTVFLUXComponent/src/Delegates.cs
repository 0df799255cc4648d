using System;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// Delegate for getting the changed grid.
/// </summary>
public delegate void ChangeGrid(int culcnt, int paddingsize, int widthSize);
}
