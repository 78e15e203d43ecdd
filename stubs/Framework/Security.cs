// Stand-in for the framework's Security (permissions of the sign-in service), written from the
// program's calls. There is no sign-in service here: LoadPermissions grants nothing.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Loads and reads users' permissions.
	/// </summary>
	public static class Security
	{
		/// <summary>
		/// Loads the permissions of an employee. The stand-in has no permission store and grants
		/// nothing: the list is always empty.
		/// </summary>
		/// <param name="employeeId">Id of the employee.</param>
		/// <returns>The employee's permissions (none).</returns>
		public static Permission[] LoadPermissions(int employeeId)
		{
			return new Permission[0];
		}

		/// <summary>
		/// Returns the access that a set of permissions gives to one resource.
		/// </summary>
		/// <param name="permissions">The permissions; may be null.</param>
		/// <param name="resource">The resource asked about.</param>
		/// <returns>The access of the permission for the resource, or <see cref="PermissionLevel.NONE"/>
		/// if there is none.</returns>
		public static PermissionLevel FilterMercuryResourcePermission(Permission[] permissions, MercuryResource resource)
		{
			if (permissions != null)
			{
				foreach (Permission permission in permissions)
				{
					if (permission != null && permission.MercuryResourceID == resource)
						return permission.Access;
				}
			}
			return PermissionLevel.NONE;
		}
	}
}
