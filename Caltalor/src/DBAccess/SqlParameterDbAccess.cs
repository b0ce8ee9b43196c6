/*
 * Runs parameterized SQL Server commands. Every public method funnels into PrepareCommand, which
 * pairs the flat params array into named parameters. ExecuteNonQuery with a connection string
 * wraps the call in its own transaction. The transaction overloads run on the caller's connection,
 * so several statements can commit together.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Caltalor.DBAccess
{
	/// <summary>
	/// SqlDbAccess と同じ実行を、パラメータ付きで行います。
	/// パラメータは "@名前", 値 の順に並べて渡します（値はすべて文字列、null は DBNull）。
	/// </summary>
	public abstract class SqlParameterDbAccess
	{
		/// <summary>
		/// 1つのSQL文を、自分の接続とトランザクションで実行します。
		/// </summary>
		public static int ExecuteNonQuery(string connString, string cmdText, params string[] parms)
		{
			using (SqlConnection conn = new SqlConnection(connString))
			{
				conn.Open();
				using (SqlTransaction trans = conn.BeginTransaction())
				{
					try
					{
						int val = ExecuteNonQuery(trans, cmdText, parms);
						trans.Commit();
						return val;
					}
					catch (Exception ex)
					{
						trans.Rollback();
						throw ex;
					}
				}
			}
		}

		/// <summary>
		/// SQL文を、渡されたトランザクションの中で実行します。
		/// </summary>
		public static int ExecuteNonQuery(SqlTransaction trans, string cmdText, params string[] parms)
		{
			return PrepareCommand(trans.Connection, trans, cmdText, parms).ExecuteNonQuery();
		}

		/// <summary>
		/// SQL文を、渡されたトランザクションの中で実行し、1行目1列目の値を返します。
		/// </summary>
		public static object ExecuteScalar(SqlTransaction trans, string cmdText, params string[] parms)
		{
			return PrepareCommand(trans.Connection, trans, cmdText, parms).ExecuteScalar();
		}

		/// <summary>
		/// SQL文を実行し、結果を返します。（Reader を閉じると接続も閉じます）
		/// </summary>
		public static SqlDataReader ExecuteReader(string connString, string cmdText, params string[] parms)
		{
			SqlConnection conn = new SqlConnection(connString);
			try
			{
				conn.Open();
				// CloseConnection ties the connection to the reader, so the caller must dispose
				// the reader. If opening or executing fails, the connection is closed here
				// instead.
				return PrepareCommand(conn, null, cmdText, parms).ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception ex)
			{
				conn.Close();
				throw ex;
			}
		}

		private static SqlCommand PrepareCommand(SqlConnection conn, SqlTransaction trans, string cmdText, string[] parms)
		{
			SqlCommand cmd = new SqlCommand(cmdText, conn, trans);
			cmd.CommandType = CommandType.Text;
			// Names and values alternate: ("@id", "3", "@name", null) gives @id = '3' and @name =
			// DBNull. An odd count throws IndexOutOfRangeException at parms[i + 1].
			for (int i = 0; i < parms.Length; i += 2)
			{
				cmd.Parameters.AddWithValue(parms[i], parms[i + 1] == null ? (object) DBNull.Value : parms[i + 1]);
			}
			return cmd;
		}
	}
}
