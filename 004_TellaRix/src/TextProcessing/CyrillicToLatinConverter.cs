using System;
using System.Collections.Generic;
using System.Text;

namespace TellaRix.TextProcessing
{
    /// <summary>
    /// Letters are mapped one at a time. Only the two-letter codes ending in 'z' look at the
    /// following character.
    /// </summary>
    public class CyrillicToLatinConverter
    {
        /// <summary>
        /// Regras para substituição → teste vs. resultado
        /// </summary>
        private static readonly Dictionary<char, string> Rules = new Dictionary<char, string>()
        {
            { 'а', "a" },
            { 'А', "A" },
            { 'б', "b" },
            { 'Б', "B" },
            { 'в', "v" },
            { 'В', "V" },
            { 'г', "g" },
            { 'Г', "G" },
            { 'ѓ', "g`" },
            { 'Ѓ', "G`" },
            { 'ґ', "g`" },
            { 'Ґ', "G`" },
            { 'д', "d" },
            { 'Д', "D" },
            { 'е', "e" },
            { 'Е', "E" },
            { 'ё', "yo" },
            { 'Ё', "Yo" },
            { 'є', "ye" },
            { 'Є', "Ye" },
            { 'ж', "zh" },
            { 'Ж', "Zh" },
            { 'з', "z" },
            { 'З', "Z" },
            { 's', "s" },
            { 'S', "S" },
            { 'и', "i" },
            { 'И', "I" },
            { 'й', "j" },
            { 'Й', "J" },
            { 'j', "j" },
            { 'J', "J" },
            { 'i', "i" },  // existe também uma letra i no alfabeto russo, por isso aparece muitas vezes um i no texto por engano do outro
            { 'I', "I" },
            { 'ї', "yi" },
            { 'Ї', "Yi" },
            { 'к', "k" },
            { 'К', "K" },
            { 'ќ', "k`" },
            { 'Ќ', "K`" },
            { 'л', "l" },
            { 'Л', "L" },
            { 'љ', "l`" },
            { 'Љ', "L`" },
            { 'м', "m" },
            { 'М', "M" },
            { 'н', "n" },
            { 'Н', "N" },
            { 'њ', "n`" },
            { 'Њ', "N`" },
            { 'о', "o" },
            { 'О', "O" },
            { 'п', "p" },
            { 'П', "P" },
            { 'р', "r" },
            { 'Р', "R" },
            { 'с', "s" },
            { 'С', "S" },
            { 'т', "t" },
            { 'Т', "T" },
            { 'у', "u" },
            { 'У', "U" },
            { 'ў', "u`" },
            { 'Ў', "U`" },
            { 'ф', "f" },
            { 'Ф', "F" },
            { 'х', "x" },
            { 'Х', "X" },
            { 'ц', "cz" },
            { 'Ц', "Cz" },
            { 'ч', "ch" },
            { 'Ч', "Ch" },
            { 'џ', "dh" },
            { 'Џ', "Dh" },
            { 'ш', "sh" },
            { 'Ш', "Sh" },
            { 'щ', "shh" },
            { 'Щ', "Shh" },
            { 'ъ', "``" },
            { 'Ъ', "``" },
            { 'ы', "y`" },
            { 'Ы', "Y`" },
            { 'ь', "`" },
            { 'Ь', "`" },
            { 'э', "e`" },
            { 'Э', "E`" },
            { 'ю', "yu" },
            { 'Ю', "Yu" },
            { 'я', "ya" },
            { 'Я', "Ya" },
            { '’', "'" },
            { 'ѣ', "ye" },
            { 'Ѣ', "Ye" },
            { 'ѳ', "fh" },
            { 'Ѳ', "Fh" },
            { 'ѵ', "yh" },
            { 'Ѵ', "Yh" },
            { 'ѫ', "o`" },
            { 'Ѫ', "O`" },
            { '№', "#" },
            { 'і', "i" },
            { 'ѕ', "s" },
            { 'ԛ', "q" },
            { 'І', "I" },
            { 'Ѕ', "S" }
        };

        /// <summary>
        /// Converte uma string substituindo caracteres cirílicos por latinos. <br/>
        /// Use um StringBuilder para reduzir alocações (o pool deve ser pré-alocado com capacidade da maior string esperada).
        /// </summary>
        public static string Convert(string source, StringBuilder sbPool = null)
        {
            // Null or empty input is returned as is, without touching the pool.
            if (string.IsNullOrEmpty(source))
            {
                return source;
            }

            // A pooled builder is cleared first, so it must not be shared by concurrent calls.
            StringBuilder sb = sbPool ?? new StringBuilder(source.Length);
            sb.Clear();

            for (int i = 0; i < source.Length; i++)
            {
                // Char a ser substituído pela versão latina
                char source_char = source[i];
                
                // Procura e insere uma versão latin do char cirilico na nova string
                if (Rules.TryGetValue(source_char, out string substitue))
                {
                    // Controla alguns casos especiais, comparando com o caractere da sequencia 
                    char nextSourceChar = source.Length > (i + 1) ? source[i + 1] : ' ';
                    substitue = CheckSpecificRules(substitue, nextSourceChar);

                    sb.Append(substitue);
                    continue;
                }

                // Characters with no rule, including all non-Cyrillic ones, are copied unchanged.
                sb.Append(source_char);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Esta função implementa algumas regras extras que não são previstas na tabela de substituição padrão.<br/>
        /// Em caso de problemas, inclua outras aqui. Por padrão entram letras capitalizadas e vogais.<br/>
        /// As regras são para a linguagem russa, pode ser que tenha que se ajustar para outra linguagem (não implementado).
        /// </summary>
        /// <param name="substitue">
        /// Texto que é baseado na tabela de comparação acima. Em caso de mais de 1 letra, implementa regra especifica caso seja o caractere esperado.
        /// </param>
        private static string CheckSpecificRules(string substitue, char nextSourceChar)
        {
            // Among the rules, only 'ц'/'Ц' map to a two-letter code ending in 'z'. Before the
            // listed front vowels it shortens to a single 'c': "це" becomes "ce", not "cze".
            if (substitue.Length == 2 && substitue[1] == 'z')
            {
                switch (nextSourceChar)
                {
                    // Latin 'i'/'I' are included because the rule table maps them to themselves,
                    // so a mixed-script "цi" is treated like "ци".
                    case 'I':
                    case 'i':
                    case 'Ё':
                    case 'Е':
                    case 'И':
                    case 'Й':
                    case 'Ы':
                    case 'Э':
                    case 'Ю':
                    case 'Я':
                    case 'е':
                    case 'и':
                    case 'й':
                    case 'ы':
                    case 'э':
                    case 'ю':
                    case 'я':
                    case 'ё':
                    case 'Ѣ':
                    case 'ѣ':
                    case 'Ѵ':
                    case 'ѵ':
                        return substitue.Substring(0, 1);
                }
            }

            return substitue;
        }
    }
}
