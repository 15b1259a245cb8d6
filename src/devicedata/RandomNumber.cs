/*
 * Produces random digit strings and letters, and draws distinct values from a pool 0..max_num-1
 * that the max_num constructor fills. The pool lives in the instance, and CreateNumbers removes
 * every value it returns, so later calls continue with what is left. Each method builds its own
 * Random, and digits come from rnd.Next() % 10.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WcfSolvalioLibrary.devicedata
{
    public class RandomNumber
    {
        //随机生成数范围  
        List<int> range;
        /// <summary>
        /// This constructor leaves range null, so CreateNumbers then throws NullReferenceException;
        /// only the digit and letter methods work on such an instance.
        /// </summary>
        public RandomNumber()
        {
        }
        public RandomNumber(int max_num)
        {
            range = new List<int>(max_num);
            for (int i = 0; i < max_num; i++)
            {
                range.Add(i);
            }
        }
        //生成不重复的随机数  
        public List<int> CreateNumbers(int count)
        {
            List<int> num = new List<int>(count);
            Random rnd = new Random();
            int m = 0;
            for (int i = 0; i < count; i++)
            {
                // With max_num 5 and count 3, the pool shrinks from 5 to 4 to 3 and three distinct
                // values from 0..4 come back. Asking for more values than remain empties the pool,
                // and the modulo by zero throws DivideByZeroException.
                m = rnd.Next() % range.Count;
                num.Add(range[m]);
                range.RemoveAt(m);
            }
            return num;
        }

        //生成都小于10的随机数
        public List<int> CreateLessTenNumbers(int count)
        {
            List<int> num = new List<int>(count);
            Random rnd = new Random();
            int m = 0;
            for (int i = 0; i < count; i++)
            {
                m = rnd.Next() % 10;
                num.Add(m);
            }
            return num;
        }

        //生成都小于10的随机数字符串
        public string GetLessTenNumsString(int count)
        {
            StringBuilder num = new StringBuilder(count);
            Random rnd = new Random();
            int m = 0;
            for (int i = 0; i < count; i++)
            {
                m = rnd.Next() % 10;
                num.Append(m);
            }
            return num.ToString();
        }

        public static string getRandomLetter(int len)
        {
            string[] chars = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", 
                "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
            StringBuilder str = new StringBuilder(len);
            Random rnd = new Random();
            int m = 0;
            for (int i = 0; i < len; i++)
            {
                m = rnd.Next(26);
                if (m > 25) m = 25;
                str.Append(chars[m]);
            }
            string sRet = str.ToString();
            return sRet;
        }

        public string GetLessTenNumsWithSum(int count)
        {
            string stRet = "";
            StringBuilder num = new StringBuilder(count);
            Random rnd = new Random();
            int m = 0;
            int irSum = 0;
            for (int i = 0; i < count; i++)
            {
                m = rnd.Next() % 10;
                num.Append(m);
                irSum = irSum + m;
            }
            // The sum is appended as plain decimal text with no separator: digits 4, 7, 9 give
            // "479" + "20" = "47920". Callers need count to split the two parts.
            stRet = num.ToString() + irSum;
            return stRet;
        }

        //生成都小于10的随机数字符串
        public string GetLessTenNums(int count, out int sum)
        {
            string stRet = "";
            StringBuilder num = new StringBuilder(count);
            Random rnd = new Random();
            int m = 0;
            // sum starts at 0, so count 0 gives an empty string and sum 0.
            sum = 0;
            for (int i = 0; i < count; i++)
            {
                m = rnd.Next() % 10;
                num.Append(m);
                sum += m;
            }
            stRet = num.ToString();
            return stRet;
        }

    }//end class 
}
