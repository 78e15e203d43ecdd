// Replacement of the framework's Permission, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// One user's access to one resource.
	/// </summary>
	public class Permission
	{
		private readonly MercuryResource _mercuryResourceID;
		private readonly PermissionLevel _access;

		/// <summary>
		/// Creates a permission.
		/// </summary>
		/// <param name="mercuryResourceID">The resource the permission is for.</param>
		/// <param name="access">The access given to it.</param>
		public Permission(MercuryResource mercuryResourceID, PermissionLevel access)
		{
			_mercuryResourceID = mercuryResourceID;
			_access = access;
		}

		/// <summary>
		/// The resource the permission is for.
		/// </summary>
		public MercuryResource MercuryResourceID
		{
			get { return _mercuryResourceID; }
		}

		/// <summary>
		/// The access given to the resource.
		/// </summary>
		public PermissionLevel Access
		{
			get { return _access; }
		}
	}
}
