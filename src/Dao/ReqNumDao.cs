/*
 * Keeps a per-card request sequence number in Home_ReqNum, one row per TFCardID. InsertReqNum sets
 * the stored value directly, GetNextReqNum advances it and returns the new value, and
 * GetCurrReqNum only reads it. Each method runs one SQL batch that creates or updates the row as
 * needed, so callers never have to create the card's row first.
 */
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Home.Lock.Entity;
using ObteLix.Home.Common;

namespace ObteLix.Home.Lock.Dao
{
    public class ReqNumDao : NSDAOBase
    {
        
        public ReqNumDao()
        {
            TableName = "Home_Lock";
        }
        

        public bool InsertReqNum(long TFCardID,int ReqNum)
        {
            // Upsert: a card with no row gets one holding the given number; otherwise its ReqNum
            // is overwritten. Only the update branch refreshes UpdateDate.
            string sql = @"
            if not exists (select 1 from Home_ReqNum where TFCardID = @TFCardID) 
            begin
	            insert into Home_ReqNum(TFCardID,ReqNum)
	            values(@TFCardID,@ReqNum)
            end 
            else
            begin
	            update Home_ReqNum set ReqNum = @ReqNum,UpdateDate=getdate() where TFCardID = @TFCardID 
            end 
            ";


            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 0, TFCardID);
            parameterlist.addParameter("@ReqNum", System.Data.SqlDbType.Int, 0, ReqNum);

            ReturnCode rc = DataSource.Execute(sql, parameterlist);
            if (rc.Code == ReturnStatus.Sucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        
        }


        /// <summary>
        /// 获得下一个流水号（1-65536循环）
        /// </summary>
        public int GetNextReqNum(long TFCardID)
        {
            int ReqNum = 1;
            // The stored value goes up by one and wraps after 65536 back to 1, so the sequence
            // runs from 1 to 65536: 65535 becomes 65536, and 65536 becomes 1. A card with no row
            // is given one with ReqNum 1, and 1 is returned. The read, the increment and the write
            // run in one batch, and the new value comes back as column ReqNum.
            string sql = @"
            declare @ReqNum int 
            if not exists (select 1 from Home_ReqNum where TFCardID = @TFCardID) 
            begin
	            insert into Home_ReqNum(TFCardID,ReqNum)
	            values(@TFCardID,1)
	            set @ReqNum= 1
            end 
            else
            begin 
	            select @ReqNum = ReqNum from Home_ReqNum  where TFCardID = @TFCardID 
	            if(@ReqNum < 65536)
	            begin
		            set @ReqNum = @ReqNum + 1
	            end 
	            else
	            begin
		            set @ReqNum = 1
	            end 
	            update Home_ReqNum set ReqNum = @ReqNum,UpdateDate=getdate() where TFCardID = @TFCardID 
            end 
            select @ReqNum as ReqNum
            ";


            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 0, TFCardID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterlist, dt);
            // If the query returns no row, the method falls back to 1, the same number a new card
            // starts with.
            if (dt != null && dt.Rows.Count > 0)
            {
                ReqNum = PublicFuction.CNullToInt(dt.Rows[0]["ReqNum"]);
            }

            return ReqNum;
           
        }


        /// <summary>
        /// 获得当前流水号
        /// </summary>
        public int GetCurrReqNum(long TFCardID)
        {
            int ReqNum = 1;
            // Reads without changing anything. A card with no row yields 0, which lies outside the
            // 1 to 65536 range GetNextReqNum stores, so 0 here means no number has been issued
            // through that path yet.
            string sql = @"
            declare @ReqNum int 
            if not exists (select 1 from Home_ReqNum where TFCardID = @TFCardID) 
            begin 
	            set @ReqNum= 0
            end 
            else
            begin 
	            select @ReqNum = ReqNum from Home_ReqNum  where TFCardID = @TFCardID
            end 
            select @ReqNum as ReqNum
            ";


            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@TFCardID", System.Data.SqlDbType.BigInt, 0, TFCardID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parameterlist, dt);
            // The C# default of 1 applies only when no row comes back at all; the SQL itself
            // returns 0 for an unknown card.
            if (dt != null && dt.Rows.Count > 0)
            {
                ReqNum = PublicFuction.CNullToInt(dt.Rows[0]["ReqNum"]);
            }

            return ReqNum;

        }


    }
}
