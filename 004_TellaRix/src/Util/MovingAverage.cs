namespace TellaRix.Util
{
    /// <summary>
    /// Classe que calcula a média móvel de um conjunto de valores. <br/>
    /// Use o método Add para adicionar um valor e GetAverage para obter a média.
    /// </summary>
    internal class MovingAverage
    {
        /// <summary>
        /// Soma atual dos valores
        /// </summary>
        private double Total = 0;
        /// <summary>
        /// Quantidade de valores somados
        /// </summary>
        private int Count;
        /// <summary>
        /// Limite de valores a serem somados. Se passar do limite, começa a descartar os valores mais antigos.
        /// </summary>
        private readonly int Limit;

        /// <summary>
        /// Valor máximo encontrado
        /// </summary>
        public double MaxFound = 0;

        /// <summary>
        /// Valor mínimo encontrado
        /// </summary>
        public double MinFound = 0;

        /// <summary>
        /// Objeto de sincronização para evitar problemas de concorrência.
        /// </summary>
        private readonly object Sync = new object();
    
        /// <summary>
        /// The default limit of int.MaxValue means the oldest values are never evicted, so the
        /// result is a plain running mean.
        /// </summary>
        public MovingAverage(int limit = int.MaxValue)
        {
            Limit = limit;
        }

        public void Add(double value)
        {
            lock (Sync)
            {
                var first = Count == 0;
                if (Count >= Limit)
                {
                    // Remove o valor antigo
                    Total -= (GetAverage());
                    Count--;
                }

                Count++;
                Total += value;
                
                if (first || value > MaxFound)
                {
                    MaxFound = value;
                }

                if (first || value < MinFound)
                {
                    MinFound = value;
                }
            }
        }

        /// <summary>
        /// GetIntAverage and GetAverage read Total and Count without the lock, so a concurrent Add
        /// can give a mixed reading.
        /// </summary>
        public int GetIntAverage()
        {
            if (Count == 0) return 0;

            return (int)(Total / Count);
        }

        public double GetAverage()
        {
            if (Count == 0) return 0;

            return (Total / Count);
        }

        public override string ToString()
        {
            return GetIntAverage().ToString();
        }
    }
}
