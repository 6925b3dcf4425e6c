CREATE TABLE IF NOT EXISTS usuarios (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nome VARCHAR(60) NOT NULL,
  senha VARCHAR(60) NOT NULL,
  observacao VARCHAR(255),
  validade_senha DATE
);

CREATE TABLE IF NOT EXISTS clientes (
  codigo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  razao_social VARCHAR(120),
  nome VARCHAR(120),
  endereco VARCHAR(120),
  numero VARCHAR(10),
  bairro VARCHAR(60),
  cidade VARCHAR(60),
  uf CHAR(2),
  telefone VARCHAR(20),
  ie VARCHAR(20),
  cnpj VARCHAR(20),
  data_Cadastro DATE,
  email VARCHAR(120),
  contato VARCHAR(60),
  codigo_liberacao VARCHAR(60),
  baixou_codigo_em DATETIME,
  modulos VARCHAR(120),
  data_liberacao DATE,
  versao_nfe VARCHAR(10),
  ativo CHAR(1) NOT NULL DEFAULT '1'
);
