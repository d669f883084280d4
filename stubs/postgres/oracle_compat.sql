-- Oracle compatibility for the Oracle-family stand-in on PostgreSQL: what the given Oracle SQL reads
-- (dual, nvl, the user_* dictionary views and the v$ views of the SQL monitor).
create or replace view dual as select 'X'::varchar(1) as dummy;

create or replace function nvl(anyelement, anyelement) returns anyelement
    language sql immutable as 'select coalesce($1, $2)';
create or replace function nvl(text, text) returns text
    language sql immutable as 'select coalesce($1, $2)';

-- Oracle date arithmetic: sysdate + n is n days later.
create or replace function oracle_add_days(timestamp, integer) returns timestamp
    language sql immutable as 'select $1 + $2 * interval ''1 day''';
do $$ begin
    if not exists (select 1 from pg_operator where oprname = '+' and oprleft = 'timestamp'::regtype and oprright = 'integer'::regtype) then
        create operator + (leftarg = timestamp, rightarg = integer, function = oracle_add_days);
    end if;
end $$;

create or replace view user_tables as
    select c.relname::varchar as table_name, nullif(c.reltuples, -1)::bigint as num_rows
    from pg_class c join pg_namespace n on n.oid = c.relnamespace
    where c.relkind = 'r' and n.nspname = current_schema();

create or replace view user_tab_columns as
    select table_name::varchar as table_name, column_name::varchar as column_name, upper(data_type)::varchar as data_type,
           character_maximum_length as data_length, case is_nullable when 'YES' then 'Y' else 'N' end::varchar(1) as nullable,
           ordinal_position as column_id
    from information_schema.columns where table_schema = current_schema();

create or replace view user_constraints as
    select constraint_name::varchar as constraint_name, table_name::varchar as table_name,
           case constraint_type when 'PRIMARY KEY' then 'P' when 'UNIQUE' then 'U' when 'FOREIGN KEY' then 'R' else 'C' end::varchar(1) as constraint_type
    from information_schema.table_constraints where table_schema = current_schema();

create or replace view user_cons_columns as
    select constraint_name::varchar as constraint_name, table_name::varchar as table_name,
           column_name::varchar as column_name, ordinal_position as position
    from information_schema.key_column_usage where table_schema = current_schema();

-- Sessions: one row per backend; sql_address/sql_hash_value join v$sqltext's address/hash_value.
create or replace view "v$session" as
    select pid as sid, usename::varchar as schemaname, coalesce(client_hostname, host(client_addr), 'local')::varchar as terminal,
           application_name::varchar as program, upper(coalesce(state, ''))::varchar as status,
           coalesce(extract(epoch from now() - query_start), 0)::integer as last_call_et,
           pid as sql_address, pid as sql_hash_value
    from pg_stat_activity where backend_type = 'client backend';

-- Statement text of each session, in 64-character pieces.
create or replace view "v$sqltext" as
    select a.pid as address, a.pid as hash_value, p.n - 1 as piece, substr(a.query, (p.n - 1) * 64 + 1, 64)::varchar as sql_text
    from pg_stat_activity a cross join lateral generate_series(1, greatest(1, (length(a.query) + 63) / 64)) as p(n)
    where a.backend_type = 'client backend';
