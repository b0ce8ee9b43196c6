using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;

namespace Caltalor.DBAccess
{
	/// <summary>
	/// SqlDbAccess의 요약 설명입니다.
	/// </summary>
	public abstract class SqlDbAccess
	{
		/* 정적 속성 */
		public static readonly string CONN_STRING_NON_DTC =
			ConfigurationSettings.AppSettings["SqlConnectString"];
		/// <summary>
		/// A format pattern whose {0} DoImport fills with the CSV file's directory. Both settings
		/// are read once when the type is initialized, so later changes apply only in a new
		/// application domain.
		/// </summary>
		public static readonly string CONN_STRING_CSV =
			ConfigurationSettings.AppSettings["CsvConnectString"];

		/* 정적 변수 */
		/* 캐시에서 사용할 hashtable 선언, 필요한 parameter를 세팅 가 가능 , 준비가 되어 있는 parameter의 arrays 저장 */
		private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable()); 

		/*****************************************************************************************************/
		/* Non 트랜잭크랜션 기반 : ExecuteNonQuery                                                             */
		/*****************************************************************************************************/

		// 1. ExecuteNonQuery 사용방법 ( Connection String ) 
		/// <summary>
		/// Executes a SqlCommand (that returns no resultset) against the database specified in the connection string 
		/// </summary>
		/// <param name="connString">a valid connection string for a SqlConnection</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
		public static int ExecuteNonQuery( string connString, CommandType cmdType, string cmdText , string className ) 
		{
			SqlCommand cmd = new SqlCommand();
			// This overload owns its connection, and the using block closes it whether the command
			// returns or throws.
			using (SqlConnection conn = new SqlConnection(connString)) 
			{
				//Prepare Command calling function to create a full command
				PrepareCommand(cmd, conn, null, cmdType, cmdText );
				//Finally, execute the command
				int val = cmd.ExecuteNonQuery();
				// Detach the SqlParameters from the command object, so they can be used again
				cmd.Parameters.Clear();
				return val;
			}
		}


		// 2. ExecuteNonQuery 사용방법 ( Connection ) 
		/// <summary>
		/// Executes a SqlCommand (that returns no resultset) against an existing database connection 
		/// </summary>
		/// <param name="conn">an existing database connection</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
		public static int ExecuteNonQuery( SqlConnection conn , CommandType cmdType, string cmdText , string className) 
		{
			// The caller owns conn. It is opened here if closed but never closed here.
			SqlCommand cmd = new SqlCommand();

			PrepareCommand(cmd, conn, null, cmdType, cmdText );
			int val = cmd.ExecuteNonQuery();
			cmd.Parameters.Clear();
			return val;
		}

		// 3. ExecuteNonQuery 사용방법 ( Transaction ) 
		/// <summary>
		/// Executes a SqlCommand (that returns no resultset) using an existing SQL Transaction 
		/// </summary>
		/// <param name="trans">the Sql Transaction</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
		public static int ExecuteNonQuery( SqlTransaction trans, CommandType cmdType, string cmdText , string className) 
		{
			// Runs on the transaction's connection and enlists in it. Commit and rollback are left
			// to the caller.
			SqlCommand cmd = new SqlCommand();
			PrepareCommand(cmd, trans.Connection, trans , cmdType, cmdText );
			int val = cmd.ExecuteNonQuery();
			cmd.Parameters.Clear();
			return val;
		}


		/*****************************************************************************************************/
		/* Non 트랜잭크랜션 기반 : ExecuteReader                                                               */
		/*****************************************************************************************************/
		// 4. ExecuteReader 사용방법 ( Connection String ) 
		/// <summary>
		/// Executes a SqlCommand that returns a resultset against the database specified in the connection string 
		/// </summary>
		/// <param name="connString">a valid connection string for a SqlConnection</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>A SqlDataReader containing the results</returns>
		public static SqlDataReader ExecuteReader(string connString, CommandType cmdType, string cmdText , string className)
		{
			SqlCommand cmd = new SqlCommand();
			// Not wrapped in using, because ownership passes to the returned reader.
			// CloseConnection closes the connection when the reader is closed or disposed.
			SqlConnection conn = new SqlConnection(connString);
			try
			{
				// we use a try/catch here because if the method throws an exception we want to 
				// close the connection throw code, because no datareader will exist, hence the 
				// commandBehaviour.CloseConnection will not work
				PrepareCommand(cmd, conn, null, cmdType, cmdText );
				SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				cmd.Parameters.Clear();
				return rdr;
			}
			catch(SqlException ex)
			{
				conn.Close();
				throw ex;
			}
		}


		// 5. ExecuteReader 사용방법 ( Transaction ) 
		/// <summary>
		/// Executes a SqlCommand that returns a resultset against the specified SqlTransaction 
		/// </summary>
		/// <param name="trans">a valid SqlTransaction</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc.)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>A SqlDataReader containing the results</returns>
		public static SqlDataReader ExecuteReader(SqlTransaction trans, CommandType cmdType, string cmdText , string className)
		{
			SqlCommand cmd = new SqlCommand();
			PrepareCommand(cmd, trans.Connection, trans , cmdType, cmdText );
			// No CloseConnection here, so closing the reader leaves the transaction's connection
			// open for its owner.
			SqlDataReader rdr = cmd.ExecuteReader();
			cmd.Parameters.Clear();
			return rdr;
		}


		/*****************************************************************************************************/
		/* Non 트랜잭크랜션 기반 : ExecuteReader (CSV용)                                                               */
		/*****************************************************************************************************/
		// 6. ExecuteCSVReader 사용방법 ( Connection String ) 
		/// <summary>
		/// Executes a SqlCommand that returns a resultset against the database specified in the connection string 
		/// </summary>
		/// <param name="connString">a valid connection string for a SqlConnection</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>A SqlDataReader containing the results</returns>
		public static SqlDataReader ExecuteCSVReader(string connString, CommandType cmdType, string cmdText , string className)
		{
			// Same steps as ExecuteReader, applied to the connection string the caller formatted
			// from CONN_STRING_CSV.
			SqlCommand cmd = new SqlCommand();
			SqlConnection conn = new SqlConnection(connString);
			try
			{
				// we use a try/catch here because if the method throws an exception we want to 
				// close the connection throw code, because no datareader will exist, hence the 
				// commandBehaviour.CloseConnection will not work
				PrepareCommand(cmd, conn, null, cmdType, cmdText );
				SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				cmd.Parameters.Clear();
				return rdr;
			}
			catch(SqlException ex)
			{
				conn.Close();
				throw ex;
			}
		}


		/*****************************************************************************************************/
		/* Non 트랜잭크랜션 기반 : ExecuteScalar                                                               */
		/*****************************************************************************************************/
		// 7. ExecuteScalar 사용방법 ( Connection String ) 
		/// <summary>
		/// Execute a SqlCommand (that returns a 1x1 resultset) against the database specified in the connection string 
		/// </summary>
		/// <param name="connString">a valid connection string for a SqlConnection</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>An object that should be converted to the expected type using Convert.To{Type}</returns>
		public static object ExecuteScalar(string connString, CommandType cmdType, string cmdText , string className)
		{
			SqlCommand cmd = new SqlCommand();
			using (SqlConnection connection = new SqlConnection(connString)) 
			{
				PrepareCommand(cmd, connection, null, cmdType, cmdText );
				// Yields the first column of the first row. The result is null when no row comes
				// back and DBNull.Value when that cell is null.
				object val = cmd.ExecuteScalar();
				cmd.Parameters.Clear();
				return val;
			}
		}


		// 8. ExecuteScalar 사용방법 ( Connection ) 
		/// <summary>
		/// Execute a SqlCommand (that returns a 1x1 resultset) against the specified SqlConnection 
		/// </summary>
		/// <param name="conn">a valid SqlConnection</param>
		/// <param name="cmdType">the CommandType (stored procedure, text, etc)</param>
		/// <param name="cmdText">the stored procedure name or T-SQL command</param>
		/// <returns>An object that should be converted to the expected type using Convert.To{Type}</returns>
		public static object ExecuteScalar(SqlConnection conn, CommandType cmdType, string cmdText , string className)
		{
			// The caller owns conn. It is opened here if closed but never closed here.
			SqlCommand cmd = new SqlCommand();

			PrepareCommand(cmd, conn, null, cmdType, cmdText );
			object val = cmd.ExecuteScalar();
			cmd.Parameters.Clear();
			return val;
		}


		/* 명령만 만들어 내는 함수 , SqlCommand의 필요한 함수를  합성  */
		private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType cmdType, string cmdText )
		{
			//if the provided connection is not open, we will open it
			if (conn.State != ConnectionState.Open)
			{
				// Opening here lets callers pass a fresh connection. An already open one, such as
				// a transaction's, is used as is.
				conn.Open();
			}

			//associate the connection with the command
			cmd.Connection = conn;
			//set the command text (stored procedure name or SQL statement)
			cmd.CommandText = cmdText;
			//if we were provided a transaction, assign it.
			if (trans != null)
			{
				// SqlClient rejects a command on a connection with a pending local transaction
				// unless Transaction is set to it.
				cmd.Transaction = trans;
			}
			//set the command type
			cmd.CommandType = cmdType;

			return;
		}

	}//..* eof_class public class SqlDbAccess
}
