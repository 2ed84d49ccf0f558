using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DdmCommon.VCP
{
    public class CapabilityStringParser
    {

        /// <summary>
        /// Parses the vcp(...) section of a capabilities string like "vcp(10 12 60(0F 11) )" into
        /// {0x10:[], 0x12:[], 0x60:[0x0F,0x11]}. Tokens are hex. On any structural error the result
        /// is empty, not partial.
        /// </summary>
        public Dictionary<int, List<int>> ParseVcp(string capabilityString)
        {
            Dictionary<int, List<int>> currentVCP = new Dictionary<int, List<int>>();
            Dictionary<int, List<int>> resultVCP = new Dictionary<int, List<int>>();

            if (capabilityString == null) return resultVCP;

            // "vcp(" 부분의 인덱스를 찾기
            if (capabilityString.IndexOf("vcp(", StringComparison.Ordinal) < 0) return resultVCP;
            // Only the first "vcp(" is used; the search is ordinal and case-sensitive.
            int vcpStart = capabilityString.IndexOf("vcp(", StringComparison.Ordinal) + 4; ;

            // VCP 섹션이 끝나는 부분을 찾기 위해, 시작 괄호와 일치하는 닫힘 괄호를 찾음
            int openBrackets = 1;
            int vcpEnd = vcpStart;

            // Counts nesting from just after "vcp(" so inner value lists do not end the section
            // early; vcpEnd stops one past the matching ')'.
            while (openBrackets > 0 && vcpEnd < capabilityString.Length)
            {
                if (capabilityString[vcpEnd] == '(') openBrackets++;
                else if (capabilityString[vcpEnd] == ')') openBrackets--;
                vcpEnd++;
            }

            // 만약 닫힘 괄호를 찾지 못했다면, 파싱 실패
            if (openBrackets > 0) return resultVCP;

            // VCP 섹션을 추출
            string vcpSection = capabilityString.Substring(vcpStart, vcpEnd - vcpStart - 1);

            // 각 괄호 앞뒤에 공백 추가
            vcpSection = Regex.Replace(vcpSection, @"\(", " ( ");
            // Padding parentheses lets "60(0F 11)" split into separate tokens.
            vcpSection = Regex.Replace(vcpSection, @"\)", " ) ");

            // 토큰으로 나눔
            string[] tokens = vcpSection.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            int? currentMainCode = null;
            bool insideBracket = false;

            foreach (var token in tokens)
            {
                if (token == "(")
                {
                    // 이미 insideBracket가 활성화되어 있다면 error.(중첩구조)
                    if (insideBracket) return resultVCP;
                    insideBracket = true;
                }
                else if (token == ")")
                {
                    // insideBracket가 비 활성화는 error. (닫힌 괄호가 여는 괄호보다 많음)
                    if (!insideBracket)
                        return resultVCP;
                    if (currentMainCode == null)
                        return resultVCP;
                    insideBracket = false;
                }
                else
                {
                    int code;
                    try
                    {
                        // Tokens that are not hex are skipped instead of ending the parse.
                        code = Convert.ToInt32(token, 16); // hexadecimal
                    }
                    catch (Exception ex)
                    {
                        // Skip processing this token.
                        if (!insideBracket) currentMainCode = null;
                        continue;
                    }

                    if (insideBracket)
                    {
                        // 부 코드들이 대괄호에 포함되어있을경우, 
                        // 대괄호 안에 정보만 가져옴.
                        if (currentMainCode != null)
                            currentVCP[currentMainCode.Value].Add(code);
                        else return resultVCP;
                    }
                    else
                    {
                        // 대괄호없이 들어오면 모두 main code로 간주
                        currentMainCode = code;
                        // A repeated main code resets its value list, so the last occurrence wins.
                        currentVCP[currentMainCode.Value] = new List<int>();                        
                    }
                }
            }
         
            return currentVCP;
        }

    }
}
