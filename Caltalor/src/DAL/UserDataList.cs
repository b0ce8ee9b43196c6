/*
 * Reads, pages, deletes and imports rows of the [user] table, and collects each row it reads as a
 * UserInfo in one internal list that callers see through ListData. Each load builds its SQL by
 * appending caller-supplied where and order fragments to fixed statements. It then runs a count
 * query that sets Length, followed by a select whose rows become UserInfo objects. DoLoadUser and
 * DoLoadByFormat keep only the page given by StartFrom and MaxItems, and they pass two fields
 * through SetObjectValues; DoLoad and DoImport copy every row as read. Loads only append and
 * nothing here clears the list, so two loads on one instance leave both results in it.
 */
using System ;
using System.IO ;
using System.Text ;
using System.Data ;
using System.Data.SqlTypes ;
using System.Data.SqlClient ;
using Caltalor.DBAccess ;
using Caltalor.Model ;

namespace Caltalor.DAL {
	public class UserDataList {
		//
		// フィールド
		//
		// select文
		private const string _SQL_SELECT = "select id, user_id, user_name, password, authority_id, mail, description from  [user]";

		// DELETE文
		private const string _SQL_DELETE = "delete from [user]";
		// SELECT(CSV)文 
		private const string _SQL_CSV = "select id, user_id, user_name, password, authority_id, mail, description from  {0} ";
		// COUNT文
		private const string _SQL_COUNT = "select count([user].id) as count from [user] ";

		// リスト格納
		private System.Collections.ArrayList _objList;
		// リスト最大件数
		private int _maxItems;
		// 開始位置
		private long _startFrom;
		// 件数
		private long _length;
		// 取得した実際の件数
		private int _realLength;

		//
		// コンストラクタ
		//
		public UserDataList () {
			// The list is created once per instance; every later load adds to this same list.
			_objList = new System.Collections.ArrayList () ;
		}

		//
		// プロパティ
		//
		public System.Collections.IList ListData {
			// Returns the live list rather than a copy, so changes a caller makes through it
			// change what this instance holds.
			get { return _objList; }
		}

		/// <summary>
		/// A value of 0 or less turns paging off, and DoLoadUser and DoLoadByFormat then keep every
		/// returned row.
		/// </summary>
		public int MaxItems {
			get { return _maxItems; }
			set { _maxItems = value; }
		}

		/// <summary>
		/// Zero-based index of the first row kept when MaxItems is positive.
		/// </summary>
		public long StartFrom {
			get { return _startFrom; }
			set { _startFrom = value; }
		}

		/// <summary>
		/// Each load sets this from its count query, so it holds the total number of matching rows,
		/// not the number added to ListData. If the count query returns no row, it keeps its
		/// earlier value.
		/// </summary>
		public long Length {
			get { return _length; }
			set { _length = value; }
		}

		public int RealLength {
			get { return _realLength; }
			set { _realLength = value; }
		}

		//
		// データベース操作用メソッド
		//
		/// <summary>
		/// データ取得
		/// </summary>
		/// <param name="whereStr"></param>
		/// <param name="orderStr"></param>
		public void DoLoad (string whereStr , string orderStr) {
			StringBuilder sqlCount = new StringBuilder( ) ;
			StringBuilder sql = new StringBuilder( ) ;

			UserInfo userInfo = new UserInfo() ;

			// orderが指定されてない場合はid順
			if ( orderStr.Trim() == string.Empty ) {
				// A blank or whitespace-only orderStr is replaced here; a null orderStr makes Trim
				// throw before any query runs.
				orderStr = " order by id";
			}

			// Count SQLの作成
			sqlCount.Append( _SQL_COUNT );
			// whereStr is appended as raw SQL straight after the table name, so it must be empty
			// or start with a space and a full where clause, for example " where id = 3".
			sqlCount.Append( whereStr );

			// SQLの作成
			sql.Append( _SQL_SELECT );
			sql.Append( whereStr );
			// orderStr follows directly, so a caller-supplied order also needs its own leading
			// space and "order by".
			sql.Append( orderStr );

			try {
				// The count runs first on its own reader; DoLoad then keeps every row and ignores
				// StartFrom and MaxItems.
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( 
						SqlDbAccess.CONN_STRING_NON_DTC ,
						System.Data.CommandType.Text ,
						sqlCount.ToString() , this.GetType().Name) ) {

					if ( rdr.HasRows ) {
						rdr.Read();
						_length = Convert.ToInt64( rdr[ "count" ] ) ;
					}
				}

				// Every returned row is added. Unlike SetObjectValues, no "&nbsp;" removal or
				// RemoveTagHTML2 call is applied to any field.
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( 
						SqlDbAccess.CONN_STRING_NON_DTC ,
						System.Data.CommandType.Text ,
						sql.ToString() , this.GetType().Name) ) {
					if ( rdr.HasRows ) {
						while ( rdr.Read( ) ) {
							userInfo = new UserInfo() ;
							// ToString on a NULL column (DBNull) gives an empty string, so missing
							// values arrive as "" rather than null.
							userInfo.Id = rdr[ "id" ].ToString() ;
							userInfo.User_id = rdr[ "user_id" ].ToString() ;
							userInfo.User_name = rdr[ "user_name" ].ToString() ;
							userInfo.Password = rdr[ "password" ].ToString() ;
							userInfo.Authority_id = rdr[ "authority_id" ].ToString() ;
							userInfo.Mail = rdr[ "mail" ].ToString() ;
							userInfo.Description = rdr[ "description" ].ToString() ;

							_objList.Add( userInfo ) ;
						}
					}
				}

			}
			catch ( Exception e ) {
				// 呼び出し元にRaise
				throw e;
			}
		}

		/// <summary>
		/// Loads one page of rows limited to authority_id = 1, in descending id order when no order
		/// is given.
		/// </summary>
		public void DoLoadUser (string whereStr , string orderStr) {
			StringBuilder sqlCount = new StringBuilder( ) ;
			StringBuilder sql = new StringBuilder( ) ;

			long endTo = 0;
			long index = 0;

			UserInfo _userInfo = new UserInfo() ;

			// orderが指定されてない場合はid降順
			if ( orderStr.Trim() == string.Empty ) {
				orderStr = " order by id DESC";
			}

			// Count SQLの作成
			sqlCount.Append( _SQL_COUNT );
			sqlCount.Append( whereStr );
			// The authority filter is joined with "where" when whereStr is blank and with "and"
			// otherwise, so a non-empty whereStr must already hold a where clause. The same filter
			// goes on the count so that Length counts only these rows.
			sqlCount.Append( whereStr.Trim() == string.Empty ? " where authority_id =1" : " and authority_id =1" );

			// SQLの作成
			sql.Append( _SQL_SELECT );
			sql.Append( whereStr );
			sql.Append( whereStr.Trim() == string.Empty ? " where authority_id =1" : " and authority_id =1" );

			sql.Append( orderStr );

			try {
				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( 
						SqlDbAccess.CONN_STRING_NON_DTC ,
						System.Data.CommandType.Text ,
						sqlCount.ToString() , this.GetType().Name) ) {
					if ( rdr.HasRows ) {
						rdr.Read();
						_length = Convert.ToInt64( rdr[ "count" ] ) ;
					}
				}

				using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( 
						SqlDbAccess.CONN_STRING_NON_DTC ,
						System.Data.CommandType.Text ,
						sql.ToString() , this.GetType().Name) ) {
					if ( rdr.HasRows ) {

						// endTo is one past the last index kept. With StartFrom 20 and MaxItems 10
						// it is 30, so rows 20 to 29 are added.
						endTo = _startFrom + _maxItems;
						// 指定の件数が0(指定無し)の場合は全て取得
						if ( _maxItems <= 0 ) { 
							while ( rdr.Read( ) ) {
								_userInfo = SetObjectValues(rdr);
								_objList.Add( _userInfo ) ;
							}
						} else {
							while ( rdr.Read( ) ) {
								// The SQL itself is not paged, so rows before StartFrom are still
								// read from the reader and then discarded.
								if ( index >= _startFrom && index < endTo ) {
									_userInfo = SetObjectValues(rdr);
									_objList.Add( _userInfo ) ;
								}
								// Reading stops at the row whose index equals endTo, so at most
								// one row past the page is read; in the example above, reading
								// ends at row 30.
								if ( index >= endTo ) {
									break;
								}
								index++;
							}
						}			
					}
				}

			}
			catch ( Exception e ) {
				// 呼び出し元にRaise
				throw e;
			}
		}

		/// <summary>
		/// データ削除
		/// </summary>
		/// <param name="whereStr"></param>
		public void DoDelete (string whereStr) {
			StringBuilder sql = new StringBuilder( ) ;

			// SQLの作成
			sql.Append( _SQL_DELETE );
			// With an empty whereStr the delete has no filter and removes every row of [user].
			sql.Append( whereStr );

			// Unlike the loads, this method opens its own connection so that the statement runs
			// inside a transaction.
			using ( SqlConnection conn = new SqlConnection( SqlDbAccess.CONN_STRING_NON_DTC ) ) {
				conn.Open( );

				using ( SqlTransaction tran = conn.BeginTransaction( ) ) {
					try {
						SqlDbAccess.ExecuteNonQuery(
							tran ,
							System.Data.CommandType.Text ,
							sql.ToString( ) ,
							this.GetType().Name );

						// The commit happens only after the statement succeeds; any failure rolls
						// back and the exception is passed on to the caller.
						tran.Commit( ) ;
					}
					catch( Exception e ) {
						tran.Rollback( ) ;
						// 呼び出し元にRaise
						throw e ;
					}
				}
			}
		}

		/// <summary>
		/// Pages the same way as DoLoadUser but has no authority filter and sorts by ascending id
		/// by default. Each kept row goes through SetObjectValues.
		/// </summary>
		public void DoLoadByFormat (string whereStr , string orderStr) {
            StringBuilder sqlCount = new StringBuilder();
            StringBuilder sqlSelect = new StringBuilder();

            long endTo = 0;
            long index = 0;

            UserInfo objDto = new UserInfo();

			// orderが指定されてない場合はid順
			if ( orderStr.Trim() == string.Empty ) {
				orderStr = " order by id";
			}

            // Count SQLの作成
            sqlCount.Append( _SQL_COUNT );
            sqlCount.Append( whereStr );

            // SELECT SQLの作成
			sqlSelect.Append( _SQL_SELECT );
			sqlSelect.Append( whereStr );
			sqlSelect.Append( orderStr );

            try {
                using( SqlDataReader rdrCount = SqlDbAccess.ExecuteReader( 
                        SqlDbAccess.CONN_STRING_NON_DTC ,
                        System.Data.CommandType.Text ,
                        sqlCount.ToString() , this.GetType().Name) ) {
                    if ( rdrCount.HasRows ) {
                        rdrCount.Read();
                        this._length = Convert.ToInt64( rdrCount[ "count" ] ) ;
                    }
                }

                using( SqlDataReader rdr = SqlDbAccess.ExecuteReader( 
                        SqlDbAccess.CONN_STRING_NON_DTC ,
                        System.Data.CommandType.Text ,
                        sqlSelect.ToString() , this.GetType().Name) ) {
                    if ( rdr.HasRows ) {
                        // For StartFrom 0 and MaxItems 5, rows 0 to 4 are kept and reading stops
                        // at row 5.
                        endTo = _startFrom + _maxItems;
                        // 指定の件数が0(指定無し)の場合は全て取得
                        if ( _maxItems <= 0 ) { 
                            while ( rdr.Read( ) ) {
                                objDto = new UserInfo();
                                objDto = this.SetObjectValues( rdr );
                                _objList.Add( objDto ) ;
                            }
                        } else {
                            while ( rdr.Read( ) ) {
                                if ( index >= _startFrom && index < endTo ) {
                                    objDto = new UserInfo();
                                    objDto = this.SetObjectValues( rdr );
                                    _objList.Add( objDto ) ;
                                }
                                if ( index >= endTo ) {
                                    break;
                                }
                                index++;
                            }
                        }
                    }
                }
            } catch ( Exception e ) {
                // 呼び出し元にRaise
                throw e;
            }
        }

		/// <summary>
		/// CSVファイルからのデータ読込
		/// </summary>
		/// <param name="filepath"></param>
		public void DoImport (string filepath) {
			// Only the directory and file name of filepath are used: the directory goes into the
			// CSV connection string and the file name becomes the table in the select.
			FileInfo file = new FileInfo( filepath ) ;
			UserInfo obj = new UserInfo( ) ;
			string connectString = string.Empty ;

			try {
				// CSVアクセスは基本的にServer上に配置されたCSVにのみ有効
				// CSV対応コネクション文字列
				connectString = string.Format(SqlDbAccess.CONN_STRING_CSV, file.DirectoryName) ;
				
				// The CSV needs columns named id, user_id, user_name, password, authority_id, mail
				// and description, because each one is read by name and a missing column makes the
				// reader's indexer throw.
				using (SqlDataReader rdr = SqlDbAccess.ExecuteCSVReader(
					connectString,
					CommandType.Text, 
					string.Format(_SQL_CSV, file.Name),
					this.GetType().Name)
				  ) {
					  if (rdr.HasRows) {
						  while (rdr.Read()) {
							  obj = new UserInfo();

							  obj.Id = rdr["id"].ToString();
							  obj.User_id = rdr["user_id"].ToString();
							  obj.User_name = rdr["user_name"].ToString();
							  obj.Password = rdr["password"].ToString();
							  obj.Authority_id = rdr["authority_id"].ToString();
							  obj.Mail = rdr["mail"].ToString();
							  obj.Description = rdr["description"].ToString();
							  // Imported rows are only added to the list; nothing here writes them
							  // to the database, and Length is left unchanged.
							  _objList.Add( obj ) ;
						  }
					  }
				}

			}  catch ( Exception e ) {
				// 呼び出し元にRaiseする
				throw e;
			}
		}

		/// <summary>
		/// データをオブジェクトにセットして返す
		/// </summary>
		/// <param name="rdr"></param>
		/// <returns></returns>
		private UserInfo SetObjectValues ( SqlDataReader rdr ) {
			// Builds one UserInfo from the reader's current row, so the caller must already have
			// called Read and got true.
			UserInfo _objInfo = new UserInfo ();
			
			try {
				_objInfo.Id = rdr[ "id" ].ToString() ;
				_objInfo.User_id = rdr[ "user_id" ].ToString() ;
				// user_id has every "&nbsp;" removed and is then passed through
				// ConvertUtil.RemoveTagHTML2. The result replaces the value set on the line above.
				_objInfo.User_id = CaltalorNetLib.ConvertUtil.RemoveTagHTML2( rdr["user_id"].ToString().Replace( "&nbsp;" , "" ) ) ;
				_objInfo.User_name = rdr[ "user_name" ].ToString() ;
				_objInfo.Password = rdr[ "password" ].ToString() ;
				_objInfo.Authority_id = rdr[ "authority_id" ].ToString() ;
				_objInfo.Mail = rdr[ "mail" ].ToString() ;
				_objInfo.Description = rdr[ "description" ].ToString() ;
				// description gets the same "&nbsp;" removal and RemoveTagHTML2 call as user_id;
				// all other fields stay as read.
				_objInfo.Description = CaltalorNetLib.ConvertUtil.RemoveTagHTML2( rdr["description"].ToString().Replace( "&nbsp;" , "" ) ) ;
				
			} catch ( Exception e ) {
				// 呼び出し元にRaise
				throw e;
			}

			return _objInfo ;
		}
	}
}
