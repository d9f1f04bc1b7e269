using System;

namespace CalneRen
{
    /// <summary>
    /// Cosa ha fatto CheckPreDefaultArchive sulla cartella dell'archivio predefinito.
    /// </summary>
    public enum DirectoryConflictResult { Nothing, Created, Error }

    public static class FilesystemTool
    {
        /// <summary>
        /// True se l'utente può creare la cartella path: la prima cartella esistente sopra di essa accetta nuovi file.
        /// </summary>
        public static bool DirectoryCanCreate(string path)
        {
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(path);
            while (dir != null && !dir.Exists)
                dir = dir.Parent;
            return dir != null && FilesCanCreate(dir.FullName);
        }

        /// <summary>
        /// True se l'utente può creare file nella cartella folder (prova a scriverne uno e lo cancella).
        /// </summary>
        public static bool FilesCanCreate(string folder)
        {
            try
            {
                string prova = System.IO.Path.Combine(folder, System.IO.Path.GetRandomFileName());
                using (System.IO.File.Create(prova)) { }
                System.IO.File.Delete(prova);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rende utilizzabile la cartella dell'archivio predefinito path: la crea (con le cartelle sopra) se manca.
        /// v è la versione del modello d'archivio del chiamante; l'indice lo scrive chi lo legge.
        /// </summary>
        public static DirectoryConflictResult CheckPreDefaultArchive(string path, Version v)
        {
            if (System.IO.Directory.Exists(path))
                return DirectoryConflictResult.Nothing;
            try
            {
                System.IO.Directory.CreateDirectory(path);
                return DirectoryConflictResult.Created;
            }
            catch
            {
                return DirectoryConflictResult.Error;
            }
        }

        /// <summary>
        /// Cripta il file source in destination con AES; il vettore iniziale casuale sta in testa al file.
        /// </summary>
        public static void CriptaFile(string source, string destination)
        {
            byte[] dati = System.IO.File.ReadAllBytes(source);
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Chiave();
                aes.GenerateIV();
                using (System.IO.FileStream output = new System.IO.FileStream(destination, System.IO.FileMode.Create))
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(output, aes.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(dati, 0, dati.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Decripta in destination un file scritto da CriptaFile.
        /// </summary>
        public static void DecriptaFile(string source, string destination)
        {
            byte[] dati = System.IO.File.ReadAllBytes(source);
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(dati, iv, iv.Length);
                using (System.Security.Cryptography.ICryptoTransform t = aes.CreateDecryptor(Chiave(), iv))
                {
                    System.IO.File.WriteAllBytes(destination, t.TransformFinalBlock(dati, iv.Length, dati.Length - iv.Length));
                }
            }
        }

        /// <summary>
        /// Chiave AES a 256 bit ricavata dalla frase di CalneRen.
        /// </summary>
        private static byte[] Chiave()
        {
            using (System.Security.Cryptography.Rfc2898DeriveBytes k = new System.Security.Cryptography.Rfc2898DeriveBytes("CalneRen.FilesystemTool", System.Text.Encoding.ASCII.GetBytes("CalneRen"), 1000))
            {
                return k.GetBytes(32);
            }
        }

    }
}
