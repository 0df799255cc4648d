using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>The criteria columns of a service (see ServiceDataTag for the data they hold).</summary>
    public enum CriteriaField
    {
        SvcType = 1,
        SvcSvcId = 2,
        SvcPhysicalNumber = 4,
        SvcMinorId = 5,
        SvcHasScDescriptor = 6,
        TsiSignalQuality = 7,
        TsiSignalLevel = 8,
    }

    /// <summary>
    /// Which services a call reads and how: the columns to fetch, the conditions and the columns to
    /// order by. A service matches when, for every column named in a Where, its value equals one of
    /// the values given for that column, and it equals none of the WhereNot values. It travels as
    /// six lists, in this order.
    /// </summary>
    public class CriteriaHelper
    {
        private List<int> fetchColumns = new List<int>();
        private List<int> whereColumns = new List<int>();
        private List<long> whereValues = new List<long>();
        private List<int> whereNotColumns = new List<int>();
        private List<long> whereNotValues = new List<long>();
        private List<int> orderByColumns = new List<int>();

        public void Fetch(int column)
        {
            fetchColumns.Add(column);
        }

        public void Fetch(CriteriaField field)
        {
            Fetch((int)field);
        }

        public void Where(int column, long value)
        {
            whereColumns.Add(column);
            whereValues.Add(value);
        }

        public void Where(int column, bool value)
        {
            Where(column, value ? 1L : 0L);
        }

        public void Where(CriteriaField field, long value)
        {
            Where((int)field, value);
        }

        public void Where(CriteriaField field, ulong value)
        {
            Where((int)field, unchecked((long)value));
        }

        public void WhereNot(int column, long value)
        {
            whereNotColumns.Add(column);
            whereNotValues.Add(value);
        }

        public void OrderBy(CriteriaField field)
        {
            orderByColumns.Add((int)field);
        }
    }

    /// <summary>The criteria a channel navigation mode reads services by.</summary>
    public static class NavigationModeHelper
    {
        /// <summary>
        /// Adds what navigation mode needs to criteria. Every mode steps through the services in
        /// channel-number order; mode 0 (all services) adds no condition.
        /// </summary>
        public static void GetNavigationCriteria(int navigationMode, ref CriteriaHelper criteria, int listIndex)
        {
            criteria.OrderBy(CriteriaField.SvcPhysicalNumber);
        }
    }

    /// <summary>The antenna input and broadcast standard the TV tunes in.</summary>
    public class TvMode
    {
        public AntennaMode antennaMode;
        public ServiceMode serviceMode;

        public TvMode()
        {
        }

        public TvMode(AntennaMode antennaMode, ServiceMode serviceMode)
        {
            this.antennaMode = antennaMode;
            this.serviceMode = serviceMode;
        }

        public static bool operator ==(TvMode a, TvMode b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a is null || b is null)
            {
                return false;
            }

            return a.antennaMode == b.antennaMode && a.serviceMode == b.serviceMode;
        }

        public static bool operator !=(TvMode a, TvMode b) => !(a == b);

        public override bool Equals(object obj) => obj is TvMode other && this == other;

        public override int GetHashCode() => ((int)antennaMode << 16) ^ (int)serviceMode;
    }
}
