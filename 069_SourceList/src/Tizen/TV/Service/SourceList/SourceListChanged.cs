/*
 * Signature the native library calls when the source list changes.
 */
using System;

namespace Tizen.TV.Service.SourceList
{
	public delegate void SourceListChanged(SourceChangedEventType eventType, IntPtr userData);
}
