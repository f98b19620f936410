-- Procedure usp_tableinfo for the SQL Server stand-in: the columns of table ?1 (the first argument) with their
-- declared types as column_name, typedef.
SELECT name AS column_name, type AS typedef FROM pragma_table_info(?) ORDER BY cid;
