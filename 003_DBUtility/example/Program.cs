/*
 * Creates the person table if it is missing, inserts two people and prints each insert's count,
 * reads them back with ExecDt and ExecDr, then runs an update and a delete as one ExecuteSqlTran
 * batch and prints what is left. The two names come from the command line only when exactly two
 * arguments are given.
 */
using System;
using System.Collections;
using System.Data;

/// <summary>
/// TAccess example: writes two people into the database that DBConnectionString names and reads
/// them back. Usage: example.exe [name1 name2]
/// </summary>
public class Program
{
    public static void Main(string[] args)
    {
        string[] names = args.Length == 2 ? args : new[] { "张三", "李四" };
        TAccess.ExecuteNonQuery("create table if not exists person (id integer primary key, name text, age integer)");
        Console.WriteLine("inserted " + TAccess.ExecuteNonQuery("insert into person (name, age) values (@name, @age)", names[0], 20));
        Console.WriteLine("inserted " + TAccess.ExecuteNonQuery("insert into person (name, age) values (@name, @age)", names[1], 21));

        foreach (DataRow row in TAccess.ExecDt("select id, name, age from person").Rows)
            Console.WriteLine("ExecDt: " + row["id"] + " " + row["name"] + " " + row["age"]);
        DataRow first = TAccess.ExecDr("select id, name from person where name = @name", names[0]);
        Console.WriteLine("ExecDr: " + first["id"] + " " + first["name"]);

        // Every run adds ages 20 and 21 and then adds one to all ages. Rows left by earlier runs
        // reach 23 here and are deleted, while this run's 21 and 22 stay.
        TAccess.ExecuteSqlTran(new ArrayList { "update person set age = age + 1", "delete from person where age > 22" });
        foreach (DataRow row in TAccess.ExecDt("select id, name, age from person").Rows)
            Console.WriteLine("after ExecuteSqlTran: " + row["id"] + " " + row["name"] + " " + row["age"]);
    }
}
