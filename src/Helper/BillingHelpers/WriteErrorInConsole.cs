/*
 * Writes an error report to the console between dashed separator lines: the method and location,
 * the message, the inner exception as interpolated text, and the stack trace only when one is
 * supplied.
 */
using System;
using System.Collections.Generic;

namespace GaldaTra.Common.Helper.BillingHelpers
{
    public static class WriteErrorInConsole
    {
        public static void WriteToConsole(string MethodName,string Location, string ErrorMsg, Exception InnerException,string StackTrace = null)
        {
            Console.WriteLine("--------------------------------------");
            Console.WriteLine("Error in Method "+MethodName+" in  "+Location);
            Console.WriteLine("Error message : " + ErrorMsg);
            Console.WriteLine($"Inner Exception : {InnerException}");
            if (StackTrace != null)
            {
                Console.WriteLine("Stack Trace : "+StackTrace);
            }
            Console.WriteLine("--------------------------------------");

        }
    }
}
