/*
 * Reads and writes layout settings on NUI views through reflection, so both public and non-public
 * members are reached by name rather than through compiled references. Each public method returns
 * early on a null view, looks up a named property or method, and either sets it, reads it or
 * invokes it. A missing member or any thrown exception is logged through TNLog.E and swallowed
 * rather than passed to the caller. SetLayout is the only path that builds a new object:
 * GetDummyLayout creates a LinearLayout by type name and configures it from enum values that are
 * cached in static fields shared across all calls.
 */
using System;
using System.Reflection;

namespace Tizen.TV.NUI
{
    internal static class LayoutUtil
    {
        /// <summary>
        /// The assembly that defines Tizen.NUI.Animation, resolved once when the class initializes;
        /// GetDummyLayout creates Tizen.NUI.LinearLayout from it by name.
        /// </summary>
        private static Assembly assembly = Assembly.GetAssembly(typeof(Tizen.NUI.Animation));

        /// <summary>
        /// Cached enum values read from LinearLayout's nested Orientation and Alignment types; each
        /// stays null until GetDummyLayout reaches its own lookup, so a failure partway leaves the
        /// later ones null and they are retried on the next call.
        /// </summary>
        private static Object horizontal = null;
        private static Object vertical = null;
        private static Object top = null;
        private static Object centerhorizontal = null;

        /// <summary>
        /// DEFAULT and any unlisted value match no case in GetDummyLayout, so the layout keeps
        /// whatever orientation and alignment it was constructed with; ALIGN_TOP sets alignment
        /// only.
        /// </summary>
        public enum LayoutType
        {
            DEFAULT = 0,
            ALIGN_TOP_N_ORIENTATION_VERTICAL = 1,
            ALIGN_TOP_N_ORIENTATOIN_HORIZONATL = 2,
            ALIGN_CENTERHORIZONTAL_ORIENTATION_VERTICAL = 3,
            ALIGN_CENTERHORIZONTAL_ORIENTATION_HORIZONTAL = 4,
            ALIGN_TOP = 5
        };

        /// <summary>
        /// Builds a fresh LinearLayout on each call, fills the four caches on first use, then
        /// applies the alignment and orientation chosen by type through reflected setters. It
        /// returns the configured layout on success, the unconfigured layout when either setter
        /// property is missing, and null when any step throws.
        /// </summary>
        private static Object GetDummyLayout(LayoutType type)
        {
            Object dummyLayout = null;
            try
            {
                // CreateInstance returns null if the type name is not found; the GetType call
                // below then throws, which the catch turns into a null result.
                dummyLayout = assembly.CreateInstance("Tizen.NUI.LinearLayout");

                if(horizontal == null)
                {
                    // Enum members are static fields, so the instance passed to GetValue is
                    // ignored and the boxed enum value is what gets cached.
                    horizontal = dummyLayout.GetType().GetNestedType("Orientation", BindingFlags.NonPublic | BindingFlags.Public).GetField("Horizontal").GetValue(dummyLayout);
                }

                if (vertical == null)
                {
                    vertical = dummyLayout.GetType().GetNestedType("Orientation", BindingFlags.NonPublic | BindingFlags.Public).GetField("Vertical").GetValue(dummyLayout);
                }

                if (top == null)
                {
                    top = dummyLayout.GetType().GetNestedType("Alignment", BindingFlags.NonPublic | BindingFlags.Public).GetField("Top").GetValue(dummyLayout);
                }

                if (centerhorizontal == null)
                {
                    centerhorizontal = dummyLayout.GetType().GetNestedType("Alignment", BindingFlags.NonPublic | BindingFlags.Public).GetField("CenterHorizontal").GetValue(dummyLayout);
                }

                // Both properties must be found before anything is set, so the layout is never
                // left with only one of the two applied by this path.
                PropertyInfo po = dummyLayout.GetType().GetProperty("LinearOrientation", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty);
                PropertyInfo pa = dummyLayout.GetType().GetProperty("LinearAlignment", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty);

                if (po != null && pa != null)
                {
                    // Example: type 3 sets alignment to the cached CenterHorizontal value and
                    // orientation to Vertical; type 2 pairs Top with Horizontal.
                    switch (type)
                    {
                        case LayoutType.ALIGN_TOP_N_ORIENTATION_VERTICAL:
                            pa.SetValue(dummyLayout, top);
                            po.SetValue(dummyLayout, vertical);
                            break;
                        case LayoutType.ALIGN_TOP_N_ORIENTATOIN_HORIZONATL:
                            pa.SetValue(dummyLayout, top);
                            po.SetValue(dummyLayout, horizontal);
                            break;
                        case LayoutType.ALIGN_CENTERHORIZONTAL_ORIENTATION_VERTICAL:
                            pa.SetValue(dummyLayout, centerhorizontal);
                            po.SetValue(dummyLayout, vertical);
                            break;
                        case LayoutType.ALIGN_CENTERHORIZONTAL_ORIENTATION_HORIZONTAL:
                            pa.SetValue(dummyLayout, centerhorizontal);
                            po.SetValue(dummyLayout, horizontal);
                            break;
                        // Orientation is left as constructed here.
                        case LayoutType.ALIGN_TOP:
                            pa.SetValue(dummyLayout, top);
                            break;
                    }
                    return dummyLayout;
                }
                else
                {
                    // Falls through to the final return, handing back the layout with no alignment
                    // or orientation applied.
                    TNLog.E("orientation : " + po +", alignment : " + pa, "GetDummyLayout");
                }
            }
            catch(Exception e)
            {
                TNLog.E(e.Message, "GetDummyLayout");
                // A failure partway through discards the instance, so callers receive null rather
                // than a half-configured layout.
                dummyLayout = null;
            }
            
            return dummyLayout;
        }

        /// <summary>
        /// Looks up the view's Layout property (public or non-public) and assigns a new layout from
        /// GetDummyLayout; if that returns null, null is what gets assigned.
        /// </summary>
        public static void SetLayout(Tizen.NUI.BaseComponents.View view, LayoutType type)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("Layout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

                if (pi != null)
                {
                    Object layout = GetDummyLayout(type);
                    pi.SetValue(view, GetDummyLayout(type));
                }
                else
                {
                    TNLog.E("SetLayout po is null", "SetLayout");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "SetLayout");
            }
        }

        /// <summary>
        /// Calls RequestLayout on the view's current Layout object, reaching it by reflection on
        /// both the property and the method.
        /// </summary>
        public static void RequestLayout(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo po = view.GetType().GetProperty("Layout", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic);

                if (po != null)
                {
                    // The null-conditional means a view with no layout yields a null method and is
                    // logged below instead of throwing.
                    MethodInfo mi = po.GetValue(view)?.GetType().GetMethod("RequestLayout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

                    if (mi != null)
                    {
                        TNLog.E(mi.ToString(), "RequestLayout");
                        // The Layout property is read a second time for the invocation target; an
                        // exception thrown inside RequestLayout arrives wrapped in
                        // TargetInvocationException and is caught and logged below.
                        mi.Invoke(po.GetValue(view), null);
                    }
                    else
                    {
                        TNLog.E("RequestLayout mi is null", "RequestLayout");
                    }
                }
                else
                {
                    TNLog.E("RequestLayout po is null", "RequestLayout");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "RequestLayout");
            }
        }

        /// <summary>
        /// Writes the boolean LayoutingRequired property; the flags include no Public bit, so only
        /// a non-public instance property matches.
        /// </summary>
        public static void SetLayoutingRequired(Tizen.NUI.BaseComponents.View view, bool flag)
        {
            if (view == null)
            {
                return;
            }
            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutingRequired", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);
                
                if (pi != null)
                {
                    pi.SetValue(view, flag);
                }
                else
                {
                    TNLog.E("SetLayoutingRequired po is null", "SetLayoutingRequired");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "SetLayoutingRequired");
            }
        }

        /// <summary>
        /// Writes an integer fixed height; if the property's type cannot accept a boxed int,
        /// SetValue throws and the error is only logged.
        /// </summary>
        public static void SetLayoutHeightSpecificationFixed(Tizen.NUI.BaseComponents.View view, int value)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutHeightSpecificationFixed", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);

                if (pi != null)
                {
                    pi.SetValue(view, value);
                }
                else
                {
                    TNLog.E("SetLayoutHeightSpecificationFixed po is null", "SetLayoutHeightSpecificationFixed");
                }
            }
            catch(Exception e)
            {
                TNLog.E(e.Message, "SetLayoutHeightSpecificationFixed");
            }
        }

        /// <summary>
        /// Returns the fixed height as an int, or -1 for a null view, a missing property, a null
        /// value, or a value that fails to parse; a stored -1 is indistinguishable from these
        /// failure results.
        /// </summary>
        public static int GetLayoutHeightSpecificationFixed(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return -1;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutHeightSpecificationFixed", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic);

                if (pi != null)
                {
                    if (pi.GetValue(view) != null)
                    {
                        // The value goes through its string form, so 300 becomes "300" and then
                        // 300; text that int.Parse rejects throws FormatException, which the catch
                        // turns into -1.
                        return int.Parse(pi.GetValue(view).ToString());
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    TNLog.E("GetLayoutHeightSpecificationFixed po is null", "GetLayoutHeightSpecificationFixed");
                }
            }
            catch(Exception e)
            {
                TNLog.E(e.Message, "GetLayoutHeightSpecificationFixed");
            }

            // Reached after a missing property or a caught exception.
            return -1;
        }

        /// <summary>
        /// Width counterpart of SetLayoutHeightSpecificationFixed, with the same lookup flags and
        /// failure handling.
        /// </summary>
        public static void SetLayoutWidthSpecificationFixed(Tizen.NUI.BaseComponents.View view, int value)
        {
            if (view == null)
            {
                return;
            }
            
            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutWidthSpecificationFixed", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);

                if (pi != null)
                {
                    pi.SetValue(view, value);
                }
                else
                {
                    TNLog.E("SetLayoutWidthSpecificationFixed po is null", "SetLayoutWidthSpecificationFixed");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "SetLayoutWidthSpecificationFixed");
            }
        }
        /// <summary>
        /// Width counterpart of GetLayoutHeightSpecificationFixed, returning -1 in the same cases.
        /// </summary>
        public static int GetLayoutWidthSpecificationFixed(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return -1;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutWidthSpecificationFixed", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic);

                if (pi != null)
                {
                    if (pi.GetValue(view) != null)
                    {
                        return int.Parse(pi.GetValue(view).ToString());
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    TNLog.E("GetLayoutWidthSpecificationFixed po is null", "GetLayoutWidthSpecificationFixed");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "GetLayoutWidthSpecificationFixed");
            }

            return -1;
        }

        /// <summary>
        /// Writes -2 to the height specification, the value this class uses for wrap content; the
        /// width methods use the same number.
        /// </summary>
        public static void SetLayoutHeightSpecificationAsWrapConent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutHeightSpecification", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);

                if (pi != null)
                {
                    pi.SetValue(view, -2);
                }
                else
                {
                    TNLog.E("SetLayoutHeightSpecificationAsWrapConent po is null", "SetLayoutHeightSpecificationAsWrapConent");
                }
            }
            catch(Exception e)
            {
                TNLog.E(e.Message, "SetLayoutHeightSpecificationAsWrapConent");
            }
        }

        /// <summary>
        /// Writes -1 to the height specification, the value this class uses for match parent.
        /// </summary>
        public static void SetLayoutHeightSpecificationAsMatchParent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutHeightSpecification", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);

                if (pi != null)
                {
                    pi.SetValue(view, -1);
                }
                else
                {
                    TNLog.E("SetLayoutHeightSpecificationAsMatchParent po is null", "SetLayoutHeightSpecificationAsMatchParent");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "SetLayoutHeightSpecificationAsMatchParent");
            }
        }

        /// <summary>
        /// Same as the height wrap-content method but targets LayoutWidthSpecification and also
        /// logs the change after a successful write.
        /// </summary>
        public static void SetLayoutWidthSpecificationAsWrapContent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutWidthSpecification", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);

                if (pi != null)
                {
                    pi.SetValue(view, -2);
                    TNLog.E("SetLayoutWidthSpecification : WrapContent", "SetLayoutWidthSpecificationAsWrapContent");
                }
                else
                {
                    TNLog.E("SetLayoutWidthSpecificationAsWrapContent po is null", "SetLayoutWidthSpecificationAsWrapContent");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "SetLayoutWidthSpecificationAsWrapContent");
            }
        }

        /// <summary>
        /// Width counterpart of the match-parent height method, writing -1 and logging after a
        /// successful write.
        /// </summary>
        public static void SetLayoutWidthSpecificationAsMatchParent(Tizen.NUI.BaseComponents.View view)
        {
            if (view == null)
            {
                return;
            }

            try
            {
                PropertyInfo pi = view.GetType().GetProperty("LayoutWidthSpecification", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);

                if (pi != null)
                {
                    pi.SetValue(view, -1);
                    TNLog.E("SetLayoutWidthSpecification : MatchParent", "SetLayoutWidthSpecificationAsMatchParent");
                }
                else
                {
                    TNLog.E("SetLayoutWidthSpecificationAsMatchParent po is null", "SetLayoutWidthSpecificationAsMatchParent");
                }
            }
            catch (Exception e)
            {
                TNLog.E(e.Message, "SetLayoutWidthSpecificationAsMatchParent");
            }

        }
    }
}
