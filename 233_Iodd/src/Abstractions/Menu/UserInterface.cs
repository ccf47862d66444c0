namespace Iodd.Abstractions.Menu
{
    /// <summary>
    /// user interface class.
    /// </summary>
    public class UserInterface
    {
        /// <summary>
        /// Gets collection of menus.
        /// </summary>
        public MenuCollection MenuCollection { get; private set; }

        /// <summary>
        /// Gets ID of identification menu for observer role.
        /// </summary>
        public string ObserverRoleIdentificationMenuId { get; private set; }

        /// <summary>
        /// Gets ID of parameterization menu for observer role.
        /// </summary>
        public string ObserverRoleParameterMenuId { get; private set; }

        /// <summary>
        /// Gets ID of observation menu for observer role.
        /// </summary>
        public string ObserverRoleObservationMenuId { get; private set; }

        /// <summary>
        /// Gets ID of diagnosis menu for observer role.
        /// </summary>
        public string ObserverRoleDiagnosisMenuId { get; private set; }

        /// <summary>
        /// Gets ID of identification menu for maintenance role.
        /// </summary>
        public string MaintenanceRoleIdentificationMenuId { get; private set; }

        /// <summary>
        /// Gets ID of parameterization menu for maintenance role.
        /// </summary>
        public string MaintenanceRoleParameterMenuId { get; private set; }

        /// <summary>
        /// Gets ID of observation menu for maintenance role.
        /// </summary>
        public string MaintenanceRoleObservationMenuId { get; private set; }

        /// <summary>
        /// Gets ID of diagnosis menu for maintenance role.
        /// </summary>
        public string MaintenanceRoleDiagnosisMenuId { get; private set; }

        /// <summary>
        /// Gets ID of identification menu for specialist role.
        /// </summary>
        public string SpecialistRoleIdentificationMenuId { get; private set; }

        /// <summary>
        /// Gets ID of parameterization menu for specialist role.
        /// </summary>
        public string SpecialistRoleParameterMenuId { get; private set; }

        /// <summary>
        /// Gets ID of observation menu for specialist role.
        /// </summary>
        public string SpecialistRoleObservationMenuId { get; private set; }

        /// <summary>
        /// Gets ID of diagnosis menu for specialist role.
        /// </summary>
        public string SpecialistRoleDiagnosisMenuId { get; private set; }

        /// <summary>
        /// Reads data from IODD of menu reference.
        /// </summary>
        /// <param name="ioLinkDeviceDescription">IO-Link device description aggregator class</param>
        /// <param name="ioDevice">IO device</param>
        /// <param name="languageId">language ID for localized data</param>
        /// <returns>user interface</returns>
        internal static UserInterface Read(IoLinkDeviceDescription ioLinkDeviceDescription, IoDevice ioDevice,
            string languageId)
        {
            // Any missing level of the path yields null, as does a user interface without a menu
            // collection.
            var userInterfaceT = ioDevice?.ProfileBody?.DeviceFunction?.UserInterface;
            if (userInterfaceT?.MenuCollection == null)
            {
                return null;
            }

            // The collection is read before the role menu sets, and role menu IDs are stored as
            // given without checking they exist in it.
            var userInterface = new UserInterface
            {
                MenuCollection = Iodd.Abstractions.Menu.MenuCollection.Read(ioLinkDeviceDescription, userInterfaceT, languageId),
            };

            // A role without a menu set keeps all four of its IDs null; within a set, each missing
            // menu leaves just that ID null.
            if (userInterfaceT.ObserverRoleMenuSet != null)
            {
                userInterface.ObserverRoleIdentificationMenuId = userInterfaceT.ObserverRoleMenuSet.IdentificationMenu?.MenuId;
                userInterface.ObserverRoleParameterMenuId = userInterfaceT.ObserverRoleMenuSet.ParameterMenu?.MenuId;
                userInterface.ObserverRoleObservationMenuId = userInterfaceT.ObserverRoleMenuSet.ObservationMenu?.MenuId;
                userInterface.ObserverRoleDiagnosisMenuId = userInterfaceT.ObserverRoleMenuSet.DiagnosisMenu?.MenuId;
            }

            if (userInterfaceT.MaintenanceRoleMenuSet != null)
            {
                userInterface.MaintenanceRoleIdentificationMenuId = userInterfaceT.MaintenanceRoleMenuSet.IdentificationMenu?.MenuId;
                userInterface.MaintenanceRoleParameterMenuId = userInterfaceT.MaintenanceRoleMenuSet.ParameterMenu?.MenuId;
                userInterface.MaintenanceRoleObservationMenuId = userInterfaceT.MaintenanceRoleMenuSet.ObservationMenu?.MenuId;
                userInterface.MaintenanceRoleDiagnosisMenuId = userInterfaceT.MaintenanceRoleMenuSet.DiagnosisMenu?.MenuId;
            }

            if (userInterfaceT.SpecialistRoleMenuSet != null)
            {
                userInterface.SpecialistRoleIdentificationMenuId = userInterfaceT.SpecialistRoleMenuSet.IdentificationMenu?.MenuId;
                userInterface.SpecialistRoleParameterMenuId = userInterfaceT.SpecialistRoleMenuSet.ParameterMenu?.MenuId;
                userInterface.SpecialistRoleObservationMenuId = userInterfaceT.SpecialistRoleMenuSet.ObservationMenu?.MenuId;
                userInterface.SpecialistRoleDiagnosisMenuId = userInterfaceT.SpecialistRoleMenuSet.DiagnosisMenu?.MenuId;
            }

            return userInterface;
        }
    }
}
