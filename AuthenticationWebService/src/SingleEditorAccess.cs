using System;

namespace AuthenticationWebService
{
	/// <summary>
	/// Lets one client at a time hold the editing session over the users.
	/// </summary>
	public class SingleEditorAccess
	{
		private readonly object _sync = new object();
		private Guid? _editorId;

		public bool IsSessionOpened
		{
			get { lock (_sync) return _editorId != null; }
		}

		/// <summary>
		/// Takes the session for the client when nobody holds it.
		/// </summary>
		public bool TryGetEditingRights(Guid clientId)
		{
			lock (_sync)
			{
				if (_editorId != null) return false;
				_editorId = clientId;
				return true;
			}
		}

		public void ValidateClient(Guid clientId)
		{
			lock (_sync)
			{
				if (_editorId != clientId)
					throw new InvalidOperationException("You must start the editing session to perform this operation");
			}
		}

		public void CloseSession()
		{
			lock (_sync)
			{
				_editorId = null;
			}
		}
	}
}
