// Stand-in for Mono.Data.SqliteClient (Mono's SQLite client), handing on to Microsoft.Data.Sqlite. It takes
// Mono's "URI=file:PATH" and, as Mono's client does, lets a command's text change while its last reader is open.
using System.Data;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Mono.Data.SqliteClient {
	public class SqliteConnection {
		readonly Microsoft.Data.Sqlite.SqliteConnection connection;

		public SqliteConnection (string connectionString) {
			string path = connectionString.Substring (connectionString.IndexOf ("file:") + 5).Split (',') [0];
			connection = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + path + ";Pooling=False");
		}

		public void Open () => connection.Open ();
		public void Close () => connection.Close ();

		public IDbCommand CreateCommand () {
			IDbCommand command = DispatchProxy.Create<IDbCommand, SqliteCommand> ();
			((SqliteCommand)(object)command).connection = connection;
			return command;
		}
	}

	// Each new CommandText gets a fresh Microsoft.Data.Sqlite command, so an earlier reader stays readable.
	public class SqliteCommand : DispatchProxy {
		internal Microsoft.Data.Sqlite.SqliteConnection connection;
		Microsoft.Data.Sqlite.SqliteCommand command;

		protected override object Invoke (MethodInfo targetMethod, object[] args) {
			if (command == null || targetMethod.Name == "set_CommandText") {
				command = connection.CreateCommand ();
			}
			try {
				return targetMethod.Invoke (command, args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				return null;
			}
		}
	}
}
