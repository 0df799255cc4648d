namespace Tizen.TV.Security.Privilege
{
    /// <summary>
    /// All three fields together form one privilege lookup: which subject, under which UID, for
    /// which privilege.
    /// </summary>
    internal struct PolicyKey
    {
        /// <summary>
        /// SMACK label of a subject
        /// </summary>
        internal string policy_key_smacklabel;

        /// <summary>
        /// UID of a subject
        /// </summary>
        internal string policy_key_uid;

        /// <summary>
        /// Privilege to check
        /// </summary>
        internal string policy_key_privilege;
    }
}
