using System;

namespace ConsoleApplication1
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The path of the licence file must be the first argument; the program needs at least
            // one argument.
            string result = Licence1.Code.Check(args[0]);
            Console.WriteLine(result);
        }
    }
}
