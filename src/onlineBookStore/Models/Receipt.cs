/*
 * Receipt for an order, keyed by the order's id; Dtae holds its time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace onlineBookStore.Models
{
    public class Receipt
    {
        /// <summary>
        /// The database does not generate this key, so the caller sets ordId to the order's id
        /// before adding; a second receipt for the same order would clash on the key.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ordId { get; set; }
        public string Amount { get; set; }
        public DateTime Dtae { get; set; }
    }
}
